/*
 * Builds Telerik grid columns from an attached ObservableCollection of ColumnDefinition objects
 * and keeps them in step with it. Setting the collection removes the grid's CustomBoundColumn
 * columns, unhooks the old collection, hooks a new handler that remembers this grid, and adds one
 * column per definition. Later Add and Remove notifications add or remove single columns. The
 * handler delegate is stored in a second attached property on the grid, so exactly that delegate
 * can be unhooked when the collection is replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Jalbebex.Common.Mvvm;
using Telerik.Windows.Controls.GridView;
using ColumnDefinition = Jalbebex.Common.Mvvm.ColumnDefinition;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    /// <summary>
    /// Связыватель для колонок
    /// </summary>
    public class RadColumnsBinding
    {
        private static readonly DependencyProperty ColumnsCollectionProperty =
            DependencyProperty.RegisterAttached("ColumnsCollection",
                typeof (ObservableCollection<ColumnDefinition>),
                typeof (RadColumnsBinding),
                new PropertyMetadata(OnColumnsCollectionChanged));

        private static void OnColumnsCollectionChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            //Создаем колонки по переданной коллекции
            var gdc = o as GridViewDataControl;
            // Attached to anything other than a GridViewDataControl, the property is ignored.
            if (gdc == null)
                return;
            // Old dynamic columns are removed even when the new value is null, so clearing the
            // property empties them.
            ClearDynamicColumns(gdc);
            if (e.OldValue != null)
            {
                var oldNotify = e.OldValue as ObservableCollection<ColumnDefinition>;
                if (oldNotify != null)
                {
                    oldNotify.CollectionChanged -= (NotifyCollectionChangedEventHandler)o.GetValue(CollectionHandlerProperty);
                }
            }
            if (e.NewValue == null)
                return;
            var notify = e.NewValue as ObservableCollection<ColumnDefinition>;
            if (notify == null)
                return;
            // The handler passes this grid on as the sender, so later changes reach it.
            NotifyCollectionChangedEventHandler handler = (sender, args) => collection_CollectionChanged(o, args);
            // Kept on the grid so the next change of the collection can unhook this same delegate;
            // a freshly created lambda would not match it.
            o.SetValue(CollectionHandlerProperty, handler);
            notify.CollectionChanged += handler;
            foreach (var columnDefinition in notify)
            {
                var col = BuildColumn(columnDefinition, gdc.Resources);
                gdc.Columns.Add(col);
            }
        }

        private static readonly DependencyProperty CollectionHandlerProperty =
            DependencyProperty.RegisterAttached("CollectionHandler", typeof(NotifyCollectionChangedEventHandler), typeof(RadColumnsBinding));

        private static void collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var gdc = sender as GridViewDataControl;
            if (gdc == null)
                return;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        var newCol = BuildColumn((ColumnDefinition) item, gdc.Resources);
                        gdc.Columns.Add(newCol);
                        // The column's display position becomes the definition's index in the
                        // collection; for example, Insert(1, def) gives DisplayIndex 1.
                        newCol.DisplayIndex = e.NewStartingIndex;
                    }
                    break;
                // Columns are found by UniqueName, so a removed definition only affects a column
                // with the same UniqueName, and the null check skips a name with no column.
                // Actions other than Add and Remove leave the columns unchanged.
                case NotifyCollectionChangedAction.Remove:
                    foreach (ColumnDefinition columnDefinition in e.OldItems)
                    {
                        var gCol = gdc.Columns[columnDefinition.UniqueName];
                        if (gCol != null)
                            gdc.Columns.Remove(gCol);
                    }
                    break;
            }
        }

        private static void ClearDynamicColumns(GridViewDataControl grid)
        {
            // Walks backwards so that RemoveAt does not shift the indexes still to be visited.
            for (int i = grid.Columns.Count - 1; i >= 0; i--)
            {
                if (grid.Columns[i] is CustomBoundColumn)
                {
                    grid.Columns.RemoveAt(i);
                }
            }
        }


        private static GridViewDataColumn BuildColumn(ColumnDefinition col, ResourceDictionary resources)
        {
            var cc = new CustomBoundColumn
            {
                UniqueName = col.UniqueName,
                DataMemberBinding = col.DataMemberBinding
            };

            // A non-empty resource name wins over Header. The lookup uses only the grid's own
            // Resources, and the indexer gives null for a missing key, which leaves the header
            // empty.
            if (string.IsNullOrEmpty(col.HeaderCellResourceName))
            {
                cc.Header = col.Header;
            }
            else
            {
                cc.Header = resources[col.HeaderCellResourceName];
            }
            cc.HeaderTextAlignment = col.HeaderTextAlignment;
            cc.IsFilterable = col.IsFilterable;
            cc.IsGroupable = col.IsGroupable;
            cc.IsReadOnly = col.IsReadOnly;
            cc.IsResizable = col.IsResizable;
            cc.IsSortable = col.IsSorteable;
            cc.IsVisible = col.IsVisible;
            cc.MaxWidth = col.MaxWidth;
            cc.TemplateName = col.CellTemplateName;
            cc.CellEditTemplateName = col.CellEditTemplateName;
            cc.Tag = col.Tag;

            // Zero or negative widths leave the column's default width in place.
            if (col.Width > 0)
            {
                cc.Width = col.Width;
            }
            return cc;
        }


        /// <summary>
        /// These accessors let XAML set the private attached property.
        /// </summary>
        public static void SetColumnsCollection(DependencyObject o, ObservableCollection<ColumnDefinition> value)
        {
            o.SetValue(ColumnsCollectionProperty, value);
        }

        public static ObservableCollection<ColumnDefinition> GetColumnsCollection(DependencyObject o)
        {
            return o.GetValue(ColumnsCollectionProperty) as ObservableCollection<ColumnDefinition>;
        }
    }
}
