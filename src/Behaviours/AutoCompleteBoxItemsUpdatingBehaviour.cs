/*
 * Connects an AutoCompleteBox to an AutoCompleteBoxItemsViewModel so that searches run in the view
 * model instead of the box's own filtering. When the box raises Populating for a user-called
 * populate, the behaviour cancels it and passes SearchText to the view model. When the view model
 * raises Populated, the result becomes the box's ItemsSource and PopulateComplete ends the box's
 * wait. The populate delay and minimum prefix length are copied from the view model. The Populated
 * subscription is made when Populator changes and on attaching, and it is removed on detaching.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Jalbebex.Common.WPF.Behaviours
{
    public class AutoCompleteBoxItemsUpdatingBehaviour : Behavior<AutoCompleteBox>
    {
        public static readonly DependencyProperty PopulatorProperty = DependencyProperty.Register(
            nameof(Populator), typeof (AutoCompleteBoxItemsViewModel), typeof (AutoCompleteBoxItemsUpdatingBehaviour),
            new PropertyMetadata(OnAutoCompleteBoxItemsViewModelChanged));

        public AutoCompleteBoxItemsViewModel Populator
        {
            get { return (AutoCompleteBoxItemsViewModel) GetValue(PopulatorProperty); }
            set { SetValue(PopulatorProperty, value); }
        }

        /// <summary>
        /// ResetSubscriptions removes every earlier Populated handler, including those of other
        /// boxes sharing the view model, so this behaviour becomes the only subscriber. Delay and
        /// prefix length are copied here if the behaviour is already attached, else on attaching.
        /// </summary>
        private static void OnAutoCompleteBoxItemsViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var beh = d as AutoCompleteBoxItemsUpdatingBehaviour;

            var oldPopulator = e.OldValue as AutoCompleteBoxItemsViewModel;
            if (oldPopulator != null && beh != null)
            {
                oldPopulator.Populated -= beh.AutoCompleteBoxItemsViewModel_Populated;
            }

            var viewModel = e.NewValue as AutoCompleteBoxItemsViewModel;

            if (viewModel != null && beh != null)
            {
                viewModel.ResetSubscriptions();
                viewModel.Populated += beh.AutoCompleteBoxItemsViewModel_Populated;
                if (beh.AssociatedObject != null)
                {
                    beh.AssociatedObject.MinimumPopulateDelay = viewModel.MinPopulateDelay;
                    beh.AssociatedObject.MinimumPrefixLength = viewModel.MinLettersToSearch;

                    // When a new view model arrives on an attached box, free text with no selected
                    // item behind it is cleared. Text belonging to a selected item is kept.
                    if (beh.AssociatedObject.SelectedItem == null && !string.IsNullOrEmpty(beh.AssociatedObject.Text))
                    {
                        beh.AssociatedObject.Text = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gives the box the search result. PopulateComplete is the call the box waits for after
        /// its Populating was cancelled, and it lets the box show the new list.
        /// </summary>
        public void AutoCompleteBoxItemsViewModel_Populated(object sender,
            AutoCompleteBoxItemsViewModel.AutoCompletePopulatedEventArgs e)
        {
            AssociatedObject.ItemsSource = e.Result;
            AssociatedObject.PopulateComplete();
            Trace.WriteLine("AutoCompleteBoxItemsViewModel_Populated");
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Populating += AssociatedObjectOnPopulating;
            if (Populator != null)
            {
                // Subscribed once, also when attached again after a detach.
                Populator.Populated -= AutoCompleteBoxItemsViewModel_Populated;
                Populator.Populated += AutoCompleteBoxItemsViewModel_Populated;
                AssociatedObject.MinimumPopulateDelay = Populator.MinPopulateDelay;
                AssociatedObject.MinimumPrefixLength = Populator.MinLettersToSearch;
            }
        }

        /// <summary>
        /// After detaching, the view model no longer pushes results into this box, while Populator
        /// keeps its value.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Populating -= AssociatedObjectOnPopulating;
            if (Populator != null)
            {
                Populator.Populated -= AutoCompleteBoxItemsViewModel_Populated;
            }
        }

        /// <summary>
        /// BeginPopulating starts no search for a null or empty SearchText, so no Populated
        /// follows. With no Populator, the list is emptied instead.
        /// </summary>
        private void SearchTextChangedInternal()
        {
            if (Populator != null)
            {
                Populator.BeginPopulating(AssociatedObject.SearchText);
            }
            else
            {
                Trace.WriteLine("AutoCompleteBoxItemsUpdatingBehaviour: Populator is null");
                AssociatedObject.ItemsSource = null;
            }
            Trace.WriteLine("AutoCompleteBoxItemsViewModel_Populated");
        }

        /// <summary>
        /// Only populates that the box flags as user-called are taken over. Any other populate
        /// proceeds with the box's own handling.
        /// </summary>
        private void AssociatedObjectOnPopulating(object sender, PopulatingEventArgs e)
        {
            if (AssociatedObject.UserCalledPopulate)
            {
                e.Cancel = true;
                SearchTextChangedInternal();
            }
        }

    }
}
