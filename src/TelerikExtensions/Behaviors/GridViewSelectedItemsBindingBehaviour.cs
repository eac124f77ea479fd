/*
 * Copies selection between a RadGridView and a bound collection by wholesale replacement. A grid
 * selection change refills the collection from the grid, and a collection change refills the grid
 * selection from the collection. Instead of a flag, each direction unsubscribes both handlers
 * before copying and subscribes them again afterwards, so the copy's own Clear and Add calls do
 * not start the opposite copy. The property callback moves the CollectionChanged subscription to
 * the new collection, and PerformInitialSelection decides whether the grid is first filled from
 * it.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Interactivity;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{
    public class GridViewSelectedItemsBindingBehaviour : Behavior<RadGridView>
    {
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof (INotifyCollectionChanged), typeof (GridViewSelectedItemsBindingBehaviour),
                new PropertyMetadata(OnSelectedItemsPropertyChanged));

        public INotifyCollectionChanged SelectedItems
        {
            get { return (INotifyCollectionChanged) GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        private static void OnSelectedItemsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            var oldCollection = args.OldValue as INotifyCollectionChanged;
            if (oldCollection != null)
            {
                oldCollection.CollectionChanged -=
                    ((GridViewSelectedItemsBindingBehaviour) target).ContextSelectedItems_CollectionChanged;
            }
            var newCollection = args.NewValue as INotifyCollectionChanged;
            if (newCollection != null)
            {
                newCollection.CollectionChanged +=
                    ((GridViewSelectedItemsBindingBehaviour) target).ContextSelectedItems_CollectionChanged;
                // PerformInitialSelection is read when SelectedItems is assigned and when the
                // behaviour is attached, so only the value set before those moments matters.
                if (((GridViewSelectedItemsBindingBehaviour) target).PerformInitialSelection)
                {
                    ((GridViewSelectedItemsBindingBehaviour) target).CollecitonChangedInternal();
                }
            }
        }

        /// <summary>
        /// A plain CLR property, so it can be set in XAML or code but cannot be the target of a
        /// binding.
        /// </summary>
        public bool PerformInitialSelection
        {
            get;
            set;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
            // A selection assigned before the behaviour was attached is copied now.
            if (PerformInitialSelection && SelectedItems != null)
            {
                CollecitonChangedInternal();
            }
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            UnsubscribeFromEvents();
            // A null or non-IList collection makes the copy a no-op, but the handlers are still
            // subscribed again.
            Transfer(AssociatedObject.SelectedItems, SelectedItems as System.Collections.IList);
            SubscribeToEvents();
        }

        /// <summary>
        /// Collection to grid: the grid's selection is cleared and then filled with the
        /// collection's items in order.
        /// </summary>
        private void CollecitonChangedInternal()
        {
            // Not attached to a grid yet, or any more.
            if (AssociatedObject == null)
            {
                return;
            }
            UnsubscribeFromEvents();
            Transfer(SelectedItems as System.Collections.IList, this.AssociatedObject.SelectedItems);
            SubscribeToEvents();
        }
       
        private void ContextSelectedItems_CollectionChanged(object sender,  NotifyCollectionChangedEventArgs e)
        {
            CollecitonChangedInternal();
        }

        /// <summary>
        /// Each call follows UnsubscribeFromEvents, so each handler ends up attached once. It
        /// subscribes to whatever collection SelectedItems holds at that moment.
        /// </summary>
        private void SubscribeToEvents()
        {
            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
            if(SelectedItems!=null)
                SelectedItems.CollectionChanged += ContextSelectedItems_CollectionChanged;
        }

        private void UnsubscribeFromEvents()
        {
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
            if(SelectedItems!=null)
                SelectedItems.CollectionChanged -= ContextSelectedItems_CollectionChanged;
        }

        /// <summary>
        /// Clears the target, then adds every source item in source order; when either list is
        /// null, nothing changes. Example: source {A,B} and target {C} give target {A,B}.
        /// </summary>
        public static void Transfer(System.Collections.IList source, System.Collections.IList target)
        {
            if (source == null || target == null)
            {
                return;
            }
            target.Clear();
            foreach (var item in source)
            {
                target.Add(item);
            }
        }
    }
}
