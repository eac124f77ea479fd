/*
 * Restores and saves the display order of a RadGridView's columns in a shared settings storage.
 * Entries are keyed by ColumnsOrderStorageKey and, within that, by each column's header key: the
 * HeaderText attached value when non-empty, otherwise Header.ToString(). On attach it gets the
 * storage from the service locator and applies any saved order, waiting for Loaded if the grid has
 * no columns yet. It then subscribes to the reorder events, and each one for a visible,
 * reorderable column rewrites the saved entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using CommonServiceLocator;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Jalbebex.Common.Infrastructure;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class GridViewPersistColumnsOrderBehaviour : Behavior<RadGridView>
    {
        public static readonly DependencyProperty ColumnsOrderStorageKeyProperty =
            DependencyProperty.Register("ColumnsOrderStorageKey", typeof(string), typeof(GridViewPersistColumnsOrderBehaviour));

        public string ColumnsOrderStorageKey
        {
            get { return (string)GetValue(ColumnsOrderStorageKeyProperty); }
            set { SetValue(ColumnsOrderStorageKeyProperty, value); }
        }

        /// <summary>
        /// Settings storage from the service locator; for each storage key it holds a map from
        /// column header key to DisplayIndex.
        /// </summary>
        private IRadGridViewSettingsStorage _storage;

        /// <summary>
        /// The storage key and the reorder permission are read only here, so a grid that disallows
        /// reordering at attach time is neither restored nor tracked.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            _storage = (IRadGridViewSettingsStorage)ServiceLocator.Current.GetInstance(typeof(IRadGridViewSettingsStorage));
            if (_storage != null)
            {
                if (AssociatedObject.CanUserReorderColumns)
                {
                    UpdateColumnsOrder();
                    AssociatedObject.ColumnReordered += AssociatedObject_ColumnReordered;
                    AssociatedObject.ColumnReordering += AssociatedObject_ColumnReordering;
                }
            }
        }

        /// <summary>
        /// Saves the order on the reordering event too; AssociatedObject_ColumnReordered saves
        /// again once the move is done.
        /// </summary>
        void AssociatedObject_ColumnReordering(object sender, ColumnReorderingEventArgs e)
        {
            if (e.Column != null && 
                e.Column.IsVisible && 
                e.Column.IsReorderable)
            {
                lock (_persistLocker)
                {
                    PersistColumnsOrderIfNeeded();
                }
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.ColumnReordered -= AssociatedObject_ColumnReordered;
            AssociatedObject.ColumnReordering -= AssociatedObject_ColumnReordering;
        }

        /// <summary>
        /// Applies the saved order for ColumnsOrderStorageKey to the grid's columns. It does
        /// nothing without a grid, a storage or a non-empty key.
        /// </summary>
        private void UpdateColumnsOrder()
        {
            RadGridView gridView = AssociatedObject;
            string storageKey = ColumnsOrderStorageKey;
            if (gridView != null &&
                _storage != null &&
                !String.IsNullOrEmpty(storageKey))
            {
                lock (_orderStorageLocker)
                {
                    // Creates the outer map on first use so that the lookups and the store below
                    // can rely on it.
                    if (_storage.ColumnOrderStorage == null)
                        _storage.ColumnOrderStorage = new Infrastructure.SerializableDictionary<string, Infrastructure.SerializableDictionary<string, int>>();
                }
                // With no columns yet it retries once the grid has loaded; gridView_Loaded
                // unsubscribes and calls back here.
                if (gridView.Columns.Count == 0)
                {
                    gridView.Loaded += gridView_Loaded;
                    return;
                }
                // With no saved entry for this key, the current order becomes the saved one and no
                // column is moved.
                if (!_storage.ColumnOrderStorage.ContainsKey(storageKey))
                {
                    // persist column order to storage
                    PersistColumnsOrderIfNeeded();
                    return;
                }
                Dictionary<string, int> columnsOrder = _storage.ColumnOrderStorage[storageKey];
                // Example: saved {Name: 1, Date: 0} gives Name DisplayIndex 1 and Date
                // DisplayIndex 0. A column whose key is absent keeps its current index.
                foreach (GridViewColumn gridViewColumn in gridView.Columns)
                {
                    string headerThroughAttProp = RadGridViewColumnHeaderBinding.GetHeaderText(gridViewColumn);
                    if (columnsOrder.Any(cv => cv.Key == (String.IsNullOrEmpty(headerThroughAttProp) ? gridViewColumn.Header.ToString() : headerThroughAttProp)))
                    {
                        gridViewColumn.DisplayIndex = columnsOrder.
                            FirstOrDefault(cv => cv.Key == (String.IsNullOrEmpty(headerThroughAttProp) ? gridViewColumn.Header.ToString() : headerThroughAttProp)).Value;
                    }
                }
            }
        }

        private readonly object _orderStorageLocker = new object();
        private readonly object _persistLocker = new object();

        /// <summary>
        /// Replaces the saved entry for the key with the DisplayIndex of each reorderable column
        /// and returns true, or returns false when the key is empty or there is no storage.
        /// Non-reorderable columns are left out, so restoring never moves them.
        /// </summary>
        private bool PersistColumnsOrderIfNeeded()
        {
            RadGridView gridView = AssociatedObject;
            string storageKey = ColumnsOrderStorageKey;
            bool result = false;
            if (!String.IsNullOrEmpty(storageKey) &&
                _storage != null)
            {
                // store columns orders
                SerializableDictionary<string, int> columnsOrder = new SerializableDictionary<string, int>();
                foreach (GridViewColumn column in gridView.Columns)
                {
                    if (column.IsReorderable)
                    {
                        var headerThroughAttProp = RadGridViewColumnHeaderBinding.GetHeaderText(column);
                        columnsOrder.Add(String.IsNullOrEmpty(headerThroughAttProp) ? column.Header.ToString() : headerThroughAttProp, column.DisplayIndex);    
                    }
                }
                _storage.ColumnOrderStorage[storageKey] = columnsOrder;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Removes itself before retrying, so a later Loaded does not restore the order again.
        /// </summary>
        void gridView_Loaded(object sender, RoutedEventArgs e)
        {
            ((RadGridView)sender).Loaded -= gridView_Loaded;
            UpdateColumnsOrder();
        }

        /// <summary>
        /// Saves the new order after a visible, reorderable column has been moved.
        /// </summary>
        void AssociatedObject_ColumnReordered(object sender, GridViewColumnEventArgs e)
        {
            if (e.Column != null &&
                e.Column.IsVisible &&
                e.Column.IsReorderable)
            {
                lock (_persistLocker)
                {
                    PersistColumnsOrderIfNeeded();
                }
            }
        }
    }
}
