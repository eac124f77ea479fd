// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls): only the members this library calls; see README.md.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    public class BaseItemsControl : ItemsControl
    {
    }

    /// <summary>
    /// The grid's data part: columns, grouping, the current cell and its items, each in a
    /// GridViewRow container. Columns are its XAML content, as Items is hidden by the grid's own.
    /// </summary>
    [System.Windows.Markup.ContentProperty("Columns")]
    public class GridViewDataControl : BaseItemsControl
    {
        private GridViewCell _currentCell;

        public GridViewDataControl()
        {
            Columns = new GridViewColumnCollection(this);
            Items = new DataItemCollection(base.Items);
        }

        public GridViewColumnCollection Columns { get; }

        public ObservableCollection<IGroupDescriptor> GroupDescriptors { get; } = new ItemwiseCollection<IGroupDescriptor>();

        /// <summary>
        /// True while GroupDescriptors holds any descriptor.
        /// </summary>
        public new bool IsGrouping
        {
            get { return GroupDescriptors.Count > 0; }
        }

        public new DataItemCollection Items { get; }

        public GridViewCell CurrentCell
        {
            get { return _currentCell; }
            set
            {
                if (value != _currentCell)
                {
                    _currentCell = value;
                    // The event args here carry no cells, unlike Telerik, whose
                    // GridViewCurrentCellChangedEventArgs gives the old and new cell.
                    CurrentCellChanged?.Invoke(this, new GridViewCurrentCellChangedEventArgs());
                }
            }
        }

        public event EventHandler<GridViewCurrentCellChangedEventArgs> CurrentCellChanged;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewRow();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is GridViewRow;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ((GridViewRow)element).Item = item;
        }
    }

    public class GridViewCurrentCellChangedEventArgs : EventArgs
    {
    }

    public class GridViewDataColumn : GridViewBoundColumnBase
    {
    }

    public class ColumnFilterDescriptor
    {
        public IFieldFilterDescriptor FieldFilter { get; } = new FieldFilterDescriptor();

        private class FieldFilterDescriptor : IFieldFilterDescriptor
        {
            public OperatorValueFilterDescriptorBase Filter1 { get; } = new OperatorValueFilterDescriptorBase();
        }
    }

    public interface IFieldFilterDescriptor
    {
        OperatorValueFilterDescriptorBase Filter1 { get; }
    }

    public class ColumnGroupDescriptor : IGroupDescriptor
    {
        public GridViewColumn Column { get; set; }
    }

    public class GridViewCellBase : ContentControl
    {
    }

    public class GridViewCell : GridViewCellBase
    {
        public object Value { get; set; }
    }

    public class GridViewHeaderCell : GridViewCellBase
    {
        public GridViewColumn Column { get; set; }
    }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(GridViewCellBase cell)
        {
            Cell = cell;
        }

        public GridViewCellBase Cell { get; }
    }

    public class RadRowItem : Control
    {
    }

    public class GridViewRow : RadRowItem
    {
        public object Item { get; set; }
    }

    public class GridViewHeaderRow : RadRowItem
    {
        public IList<GridViewCellBase> Cells { get; } = new List<GridViewCellBase>();

#pragma warning disable CS0067 // raised when a header cell's template loads; the stand-in has no templates
        public event EventHandler<CellEventArgs> CellLoaded;
#pragma warning restore CS0067
    }

    public class GridViewGroupRow : BaseItemsControl
    {
    }

    public class GridViewVirtualizingPanel : Panel
    {
    }

    public class FilteringDropDown : Control
    {
    }
}
