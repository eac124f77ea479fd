// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls): only the members this library calls; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// The data grid: raises SelectionChanged when SelectedItems changes and Grouped when a
    /// ColumnGroupDescriptor is added to or removed from GroupDescriptors.
    /// </summary>
    public class RadGridView : GridViewDataControl
    {
        public RadGridView()
        {
            SelectedItems.CollectionChanged += OnSelectedItemsChanged;
            GroupDescriptors.CollectionChanged += OnGroupDescriptorsChanged;
        }

        public ObservableCollection<object> SelectedItems { get; } = new ItemwiseCollection<object>();

        /// <summary>
        /// A plain property in this stub, so it can't be bound or styled, unlike Telerik, where
        /// IsFilteringAllowed and CanUserReorderColumns are dependency properties.
        /// </summary>
        public bool IsFilteringAllowed { get; set; } = true;

        public bool CanUserReorderColumns { get; set; } = true;

        public event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public event EventHandler<GridViewGroupedEventArgs> Grouped;

#pragma warning disable CS0067 // raised by a user's column drag, which the stand-in does not handle
        public event EventHandler<GridViewColumnEventArgs> ColumnReordered;

        public event EventHandler<ColumnReorderingEventArgs> ColumnReordering;
#pragma warning restore CS0067

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                SelectionChanged?.Invoke(this, new SelectionChangeEventArgs(e.NewItems, e.OldItems));
            }
        }

        private void OnGroupDescriptorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                RaiseGrouped(e.OldItems, GroupingEventAction.Remove);
                RaiseGrouped(e.NewItems, GroupingEventAction.Place);
            }
        }

        private void RaiseGrouped(IList descriptors, GroupingEventAction action)
        {
            foreach (var descriptor in descriptors?.OfType<ColumnGroupDescriptor>() ?? Enumerable.Empty<ColumnGroupDescriptor>())
            {
                Grouped?.Invoke(this, new GridViewGroupedEventArgs(action, descriptor));
            }
        }
    }

    public class SelectionChangeEventArgs : EventArgs
    {
        public SelectionChangeEventArgs(IList addedItems, IList removedItems)
        {
            AddedItems = new ReadOnlyCollection<object>(addedItems?.Cast<object>().ToList() ?? new List<object>());
            RemovedItems = new ReadOnlyCollection<object>(removedItems?.Cast<object>().ToList() ?? new List<object>());
        }

        public ReadOnlyCollection<object> AddedItems { get; }

        public ReadOnlyCollection<object> RemovedItems { get; }
    }

    public enum GroupingEventAction
    {
        Place,
        Remove
    }

    public class GridViewGroupedEventArgs : EventArgs
    {
        public GridViewGroupedEventArgs(GroupingEventAction action, IGroupDescriptor groupDescriptor)
        {
            Action = action;
            GroupDescriptor = groupDescriptor;
        }

        public GroupingEventAction Action { get; }

        public IGroupDescriptor GroupDescriptor { get; }
    }

    public class GridViewColumnEventArgs : EventArgs
    {
        public GridViewColumnEventArgs(GridViewColumn column)
        {
            Column = column;
        }

        public GridViewColumn Column { get; }
    }

    public class ColumnReorderingEventArgs : EventArgs
    {
        public ColumnReorderingEventArgs(GridViewColumn column)
        {
            Column = column;
        }

        public GridViewColumn Column { get; }
    }

    /// <summary>
    /// An ObservableCollection whose Clear removes the items one by one, so handlers learn which
    /// items left (a plain Clear reports a Reset without them).
    /// </summary>
    internal class ItemwiseCollection<T> : ObservableCollection<T>
    {
        protected override void ClearItems()
        {
            while (Count > 0)
            {
                RemoveAt(Count - 1);
            }
        }
    }
}
