/*
 * Keeps a RadGridView's selection and a bound collection in step in both directions. The
 * SelectedItems callback moves the CollectionChanged subscription from the old collection to the
 * new one and seeds the grid from it. Grid SelectionChanged events push their added and removed
 * items into the collection, and collection changes push theirs into the grid, both through
 * MergeLists. The shared _blockEvents flag is raised around every merge, so the event a merge
 * causes on the other side returns at once instead of echoing back.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{
    public class GridViewMultipleSelectionBehavior : Behavior<RadGridView>
    {
        /// <summary>
        /// True while a merge is writing to one side, or just after a DataContext change; both
        /// change handlers return early while it is set.
        /// </summary>
        private bool _blockEvents = false;
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(INotifyCollectionChanged), typeof(GridViewMultipleSelectionBehavior),
                                new PropertyMetadata(null, OnSelectedItemsPropertyChanged));

        public INotifyCollectionChanged SelectedItems
        {
            get => (INotifyCollectionChanged)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        static void OnSelectedItemsPropertyChanged(DependencyObject Target, DependencyPropertyChangedEventArgs args)
        {
            INotifyCollectionChanged oldCollection = args.OldValue as INotifyCollectionChanged;
            if (oldCollection != null)
            {
                oldCollection.CollectionChanged -= ((GridViewMultipleSelectionBehavior)Target).ContextSelectedItems_CollectionChanged;
            }

            INotifyCollectionChanged newCollection = args.NewValue as INotifyCollectionChanged;
            GridViewMultipleSelectionBehavior behaviour = ((GridViewMultipleSelectionBehavior)Target);
            behaviour._blockEvents = false;
            if (newCollection != null)
            {
                newCollection.CollectionChanged += behaviour.ContextSelectedItems_CollectionChanged;
                try
                {
                    behaviour._blockEvents = true;
                    if (behaviour.AssociatedObject != null)
                    {
                        // The direct IList cast throws when the new collection is not also an
                        // IList; the other handlers use as, so there a non-IList collection
                        // becomes null and the merge does nothing. This merge adds every item of
                        // the collection to the grid selection and removes none, and grid-only
                        // items stay selected without being copied back. Example: collection {A,B}
                        // and grid {B,C} give grid {B,C,A}.
                        behaviour.MergeLists((IList)newCollection, behaviour.AssociatedObject.SelectedItems, (IList)newCollection, null);
                    }
                }
                finally
                {
                    behaviour._blockEvents = false;
                }
            }
            else if (behaviour.AssociatedObject != null)
            {
                // Assigning null clears the grid's selection instead of leaving it as it was.
                behaviour.AssociatedObject.SelectedItems.Clear();
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
            this.AssociatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
            if (SelectedItems != null)
            {
                // Subscribed once, also when attached again after a detach.
                SelectedItems.CollectionChanged -= ContextSelectedItems_CollectionChanged;
                SelectedItems.CollectionChanged += ContextSelectedItems_CollectionChanged;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
            this.AssociatedObject.DataContextChanged -= AssociatedObject_DataContextChanged;
            if (SelectedItems != null)
            {
                SelectedItems.CollectionChanged -= ContextSelectedItems_CollectionChanged;
            }
        }

        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // After a DataContext change, grid selection events stay ignored until SelectedItems
            // is assigned again or the bindings and layout that follow the change are done.
            _blockEvents = true;
            // Each DataContext change queues its own reset, and whichever queued reset runs first
            // lifts the block for all of them.
            this.AssociatedObject.Dispatcher.BeginInvoke(new Action(() => _blockEvents = false), DispatcherPriority.Loaded);
        }

        void AssociatedObject_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (_blockEvents)
            {
                return;
            }
            try
            {
                _blockEvents = true;
                // Grid to collection: the event's removed and added items are applied to the bound
                // collection; a null or non-IList collection makes the merge a no-op.
                MergeLists(this.AssociatedObject.SelectedItems, this.SelectedItems as IList, e.AddedItems, e.RemovedItems);
            }
            finally
            {
                _blockEvents = false;
            }
            // Runs after the flag is lowered and even when no collection is bound, but not while
            // events are blocked, because the method has already returned by then.
            if (this.AssociatedObject.DataContext is IMultipleSelectionBehaviorEditCompleteHandler)
            {
                (this.AssociatedObject.DataContext as IMultipleSelectionBehaviorEditCompleteHandler).OnEditComplete(
                                                        this.SelectedItems as IList, e.AddedItems, e.RemovedItems);
            }
        }

        void ContextSelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_blockEvents)
            {
                return;
            }

            try
            {
                _blockEvents = true;
                // Reset carries no item lists, so the grid selection is cleared outright; the
                // finally block still lowers the flag after this return.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    this.AssociatedObject.SelectedItems.Clear();
                    return;
                }

                MergeLists(this.SelectedItems as IList, this.AssociatedObject.SelectedItems, e.NewItems, e.OldItems);
            }
            finally
            {
                _blockEvents = false;
            }
        }
        /// <summary>
        /// Applies removals before additions, and skips an addition the target already contains, so
        /// items are not duplicated. The source list is only checked for null and is not read.
        /// Example: target {A,B}, removed {B}, added {A,C} gives {A,C}.
        /// </summary>
        void MergeLists(IList source, IList target, IList addedItems, IList removedItems)
        {
            if (source == null || target == null)
            {
                return;
            }

            if (removedItems != null)
            {
                foreach (var item in removedItems)
                {
                    target.Remove(item);
                }
            }

            if (addedItems != null)
            {
                foreach (var item in addedItems)
                {
                    if (!target.Contains(item))
                    {
                        target.Add(item);
                    }
                }
            }
        }
    }
}
