// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls): only the members this library calls; see README.md.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A grid column: its settings, its filter and the elements of its cells.
    /// </summary>
    public class GridViewColumn : FrameworkContentElement
    {
        private static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(GridViewColumn));
        private static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));

        private GridViewDataControl _dataControl;
        private int? _displayIndex;

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public string UniqueName { get; set; }

        /// <summary>
        /// The position in the grid's columns until one is set.
        /// </summary>
        public int DisplayIndex
        {
            get { return _displayIndex ?? _dataControl?.Columns.IndexOf(this) ?? -1; }
            set { _displayIndex = value; }
        }

        public TextAlignment HeaderTextAlignment { get; set; }

        public bool IsFilterable { get; set; } = true;

        public bool IsGroupable { get; set; } = true;

        public bool IsReadOnly { get; set; }

        public bool IsReorderable { get; set; } = true;

        public bool IsResizable { get; set; } = true;

        public bool IsSortable { get; set; } = true;

        public double Width { get; set; } = double.NaN;

        public double MaxWidth { get; set; } = double.PositiveInfinity;

        public DataTemplate CellTemplate { get; set; }

        public DataTemplate CellEditTemplate { get; set; }

        public ColumnFilterDescriptor ColumnFilterDescriptor { get; } = new ColumnFilterDescriptor();

        /// <summary>
        /// The grid whose Columns hold this column; set by that collection.
        /// </summary>
        public GridViewDataControl DataControl
        {
            get { return _dataControl; }
            internal set
            {
                _dataControl = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DataControl"));
            }
        }

        /// <summary>
        /// The stand-in builds no cells, so there are none to rebuild.
        /// </summary>
        public void Refresh()
        {
        }

        public virtual FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            return new ContentControl { DataContext = dataItem };
        }

        public virtual FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            return CreateCellElement(cell, dataItem);
        }

        /// <summary>
        /// Copies the public settable properties the stand-in's column classes declare.
        /// </summary>
        public virtual void CopyPropertiesFrom(GridViewColumn source)
        {
            foreach (var property in GetType().GetProperties())
            {
                if (property.DeclaringType.Assembly == typeof(GridViewColumn).Assembly &&
                    property.DeclaringType.IsInstanceOfType(source) &&
                    property.GetSetMethod() != null)
                {
                    property.SetValue(this, property.GetValue(source));
                }
            }
        }

        /// <summary>
        /// Called when a property that is not a dependency property changes (DataControl).
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
        }
    }

    /// <summary>
    /// A column that shows a member of the row item through DataMemberBinding.
    /// </summary>
    public class GridViewBoundColumnBase : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }

        /// <summary>
        /// The editor property that holds the edited value.
        /// </summary>
        public DependencyProperty BindingTarget { get; set; }

        public Type DataType { get; set; }

        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            var element = base.CreateCellElement(cell, dataItem);
            if (DataMemberBinding != null)
            {
                element.SetBinding(ContentControl.ContentProperty, DataMemberBinding);
            }
            return element;
        }
    }

    /// <summary>
    /// A grid's columns; sets each column's DataControl while it is in the collection.
    /// </summary>
    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        private readonly GridViewDataControl _owner;

        internal GridViewColumnCollection(GridViewDataControl owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// The column with this UniqueName, or null.
        /// </summary>
        public GridViewColumn this[string uniqueName]
        {
            get { return this.FirstOrDefault(c => c.UniqueName == uniqueName); }
        }

        protected override void InsertItem(int index, GridViewColumn item)
        {
            base.InsertItem(index, item);
            item.DataControl = _owner;
        }

        protected override void SetItem(int index, GridViewColumn item)
        {
            this[index].DataControl = null;
            base.SetItem(index, item);
            item.DataControl = _owner;
        }

        protected override void RemoveItem(int index)
        {
            var column = this[index];
            base.RemoveItem(index);
            column.DataControl = null;
        }

        protected override void ClearItems()
        {
            var columns = this.ToList();
            base.ClearItems();
            columns.ForEach(c => c.DataControl = null);
        }
    }
}
