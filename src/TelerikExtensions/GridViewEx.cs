/*
 * Adds two attached properties to Telerik grids: a per-column flag and a per-grid storage key.
 * Setting the key hooks the grid's Loaded event, which reads the visibility map stored under that
 * key and applies it to columns matched by header text, and PersistColumnsVisibilityIfNeeded
 * writes the map back. Both directions resolve the storage through the ServiceLocator on each call
 * and do nothing without a key or a storage; loading also needs a stored entry.
 */
using System;
using System.Windows;
using CommonServiceLocator;
using Jalbebex.Common.Infrastructure;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    /// <summary>
    /// Column visibility that the user manages: which columns may be hidden, and keeping their
    /// visibility in the settings storage under the grid's key.
    /// </summary>
    public static class GridViewEx
    {
        /// <summary>
        /// Defaults to true, so a column counts as user-manageable unless it is set to false.
        /// </summary>
        public static readonly DependencyProperty CanUserManageVisibilityProperty =
            DependencyProperty.RegisterAttached("CanUserManageVisibility", typeof(bool), typeof(GridViewEx), new PropertyMetadata(true));

        public static readonly DependencyProperty ColumnsVisibilityStorageKeyProperty =
            DependencyProperty.RegisterAttached("ColumnsVisibilityStorageKey", typeof(string), typeof(GridViewEx), new PropertyMetadata(OnColumnsVisibilityStorageKeyChanged));

        public static bool GetCanUserManageVisibility(GridViewColumn column)
        {
            return (bool)column.GetValue(CanUserManageVisibilityProperty);
        }

        public static void SetCanUserManageVisibility(GridViewColumn column, bool value)
        {
            column.SetValue(CanUserManageVisibilityProperty, value);
        }

        public static string GetColumnsVisibilityStorageKey(RadGridView gridView)
        {
            return (string)gridView.GetValue(ColumnsVisibilityStorageKeyProperty);
        }

        public static void SetColumnsVisibilityStorageKey(RadGridView gridView, string value)
        {
            gridView.SetValue(ColumnsVisibilityStorageKeyProperty, value);
        }

        /// <summary>
        /// Stores {header text: IsVisible} of every column under the grid's key, when the grid has
        /// a key and a storage is registered.
        /// </summary>
        public static void PersistColumnsVisibilityIfNeeded(RadGridView gridView)
        {
            var storageKey = GetColumnsVisibilityStorageKey(gridView);
            if (string.IsNullOrEmpty(storageKey))
                return;
            var storage = GetStorage();
            if (storage == null)
                return;

            // A fresh map replaces the whole entry, so columns removed since the last save drop
            // out. Columns with the same header text share one slot and the later one wins: "Date"
            // visible followed by "Date" hidden stores false.
            var columnsVisibility = new SerializableDictionary<string, bool>();
            foreach (GridViewColumn column in gridView.Columns)
            {
                columnsVisibility[GetHeaderText(column)] = column.IsVisible;
            }
            // Created on demand because a storage may start with no map at all, as
            // InMemoryGridSettingsStorage does.
            if (storage.ColumnVisibilityStorage == null)
                storage.ColumnVisibilityStorage = new SerializableDictionary<string, SerializableDictionary<string, bool>>();
            storage.ColumnVisibilityStorage[storageKey] = columnsVisibility;
        }

        private static void OnColumnsVisibilityStorageKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gridView = d as RadGridView;
            if (gridView != null)
            {
                // Removing the handler first keeps only one attached however often the key
                // changes. The handler reads the key when the grid loads, so the latest key is
                // used, and a key set after loading takes effect only at the next Loaded.
                gridView.Loaded -= GridView_Loaded;
                gridView.Loaded += GridView_Loaded;
            }
        }

        /// <summary>
        /// Applies the stored visibility to the columns found in the storage by header text.
        /// </summary>
        private static void GridView_Loaded(object sender, RoutedEventArgs e)
        {
            var gridView = (RadGridView)sender;
            var storageKey = GetColumnsVisibilityStorageKey(gridView);
            var storage = GetStorage();
            SerializableDictionary<string, bool> columnsVisibility = null;
            if (string.IsNullOrEmpty(storageKey) || storage?.ColumnVisibilityStorage == null ||
                !storage.ColumnVisibilityStorage.TryGetValue(storageKey, out columnsVisibility))
                return;

            foreach (GridViewColumn column in gridView.Columns)
            {
                bool isVisible;
                // Columns missing from the stored map keep their current visibility.
                if (columnsVisibility.TryGetValue(GetHeaderText(column), out isVisible))
                    column.IsVisible = isVisible;
            }
        }

        private static IRadGridViewSettingsStorage GetStorage()
        {
            return (IRadGridViewSettingsStorage)ServiceLocator.Current.GetInstance(typeof(IRadGridViewSettingsStorage));
        }

        private static string GetHeaderText(GridViewColumn column)
        {
            var headerText = RadGridViewColumnHeaderBinding.GetHeaderText(column);
            // Prefers the text from RadGridViewColumnHeaderBinding and falls back to the Header's
            // string, so a column whose header object is the string "Name" is stored under "Name".
            return String.IsNullOrEmpty(headerText) ? column.Header.ToString() : headerText;
        }
    }
}
