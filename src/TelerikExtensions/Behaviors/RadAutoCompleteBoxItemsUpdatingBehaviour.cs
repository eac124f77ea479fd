/*
 * Drives a RadAutoCompleteBox's items from an AutoCompleteBoxItemsViewModel bound to Populator.
 * Changes to the search text are debounced by a half-second timer, and then the view model is
 * asked to populate. Its Populated event writes the result into the box's ItemsSource. The
 * Populated subscription follows the bound view model through the property-changed callback and is
 * renewed on attach and dropped on detach. PopulateInitially acts as a gate: the first qualifying
 * search only sets it, and later searches start populating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Jalbebex.Common.WPF.Behaviours;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Navigation;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{
    public class RadAutoCompleteBoxItemsUpdatingBehaviour : System.Windows.Interactivity.Behavior<RadAutoCompleteBox>
    {

        public AutoCompleteBoxItemsViewModel Populator
        {
            get { return (AutoCompleteBoxItemsViewModel)GetValue(PopulatorProperty); }
            set { SetValue(PopulatorProperty, value); }
        }

        public static readonly DependencyProperty PopulatorProperty =
        DependencyProperty.Register(
        "Populator",
        typeof(AutoCompleteBoxItemsViewModel),
        typeof(RadAutoCompleteBoxItemsUpdatingBehaviour),
        new PropertyMetadata(OnAutoCompleteBoxItemsViewModelChanged));

        /// <summary>
        /// Moves this behaviour's Populated handler from the old view model to the new one, so a
        /// rebound Populator stops delivering results from the previous view model.
        /// </summary>
        private static void OnAutoCompleteBoxItemsViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var radAutoCompleteBoxItemsUpdatingBehaviour = d as RadAutoCompleteBoxItemsUpdatingBehaviour;
            var oldVm = e.OldValue as AutoCompleteBoxItemsViewModel;
            if (oldVm != null && radAutoCompleteBoxItemsUpdatingBehaviour != null)
            {
                oldVm.Populated -= radAutoCompleteBoxItemsUpdatingBehaviour.radAutoCompleteBoxItemsViewModel_Populated;
            }
            var newVm = e.NewValue as AutoCompleteBoxItemsViewModel;
            if (newVm != null && radAutoCompleteBoxItemsUpdatingBehaviour != null)
            {
                newVm.Populated += radAutoCompleteBoxItemsUpdatingBehaviour.radAutoCompleteBoxItemsViewModel_Populated;
            }
        }

        public void radAutoCompleteBoxItemsViewModel_Populated(object sender, AutoCompleteBoxItemsViewModel.AutoCompletePopulatedEventArgs e)
        {
            AssociatedObject.ItemsSource = e.Result;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SearchTextChanged += AssociatedObject_SearchTextChanged;
            AssociatedObject.KeyDown += AssociatedObject_KeyDown;
            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
            AssociatedObject.GotFocus += AssociatedObject_GotFocus;
            // The property-changed callback may already have subscribed if Populator was bound
            // before attaching, so removing the handler first leaves a single handler.
            if (Populator != null)
            {
                // Subscribed once, also when attached again after a detach.
                Populator.Populated -= radAutoCompleteBoxItemsViewModel_Populated;
                Populator.Populated += radAutoCompleteBoxItemsViewModel_Populated;
            }
            _timer = new DispatcherTimer();
            _timer.Tick += Timer_Tick;
            _timer.Interval = _delay;
        }

        void AssociatedObject_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            // Opening the gate on a key press means a search that ticks after the key press goes
            // straight to BeginPopulating.
            if (Populator != null && false == Populator.PopulateInitially)
                Populator.PopulateInitially = true;
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping makes the timer one-shot, so it does not fire again every half second.
            _timer.Stop();
            SearchTextChangedInternal();
        }

        void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus starts no new population while an item is selected.
            if (Populator != null && AssociatedObject.SelectedItem == null)
            {
                if (Populator.PopulateOnGotFocus)
                    Populator.BeginPopulating(AssociatedObject.SearchText);
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SearchTextChanged -= AssociatedObject_SearchTextChanged;
            AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
            AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
            if (Populator != null)
            {
                Populator.Populated -= radAutoCompleteBoxItemsViewModel_Populated;
            }
            // Stopping the timer keeps a pending tick from running a search against the detached
            // box.
            _timer.Stop();

        }

        private void SearchTextChangedInternal()
        {
            // Empty text, or text shorter than MinLettersToSearch, clears the items. For example,
            // with a minimum of 3, "ab" empties ItemsSource and "abc" goes on to populate.
            if (Populator != null && (!string.IsNullOrEmpty(AssociatedObject.SearchText) && AssociatedObject.SearchText.Length >= Populator.MinLettersToSearch))
            {
                // The first qualifying search only opens the gate and does not populate; later
                // searches call BeginPopulating with the current text.
                if (!Populator.PopulateInitially)
                {
                    Populator.PopulateInitially = true;
                }
                else
                    Populator.BeginPopulating(AssociatedObject.SearchText);
            }
            else
            {
                AssociatedObject.ItemsSource = null;
            }
        }


        void AssociatedObject_SearchTextChanged(object sender, EventArgs e)
        {
            // While an item is selected, text changes schedule no search.
            if ((AssociatedObject.SelectedItem == null))
            {
                // Stop then Start restarts the half-second countdown. For example, keys typed at
                // 0, 0.2 and 0.4 s produce one search near 0.9 s.
                _timer.Stop();
                _timer.Start();
            }
        }

        private DispatcherTimer _timer;
        /// <summary>
        /// Debounce interval, applied to the timer when the behaviour attaches.
        /// </summary>
        private readonly TimeSpan _delay = TimeSpan.FromSeconds(0.5);

    }
}
