/*
 * Makes a RadAutoCompleteBox populate as soon as it gains focus, and clears typed text that never
 * became a selection when focus leaves. The logical and keyboard lost-focus handlers apply the
 * same rule, so either event alone is enough to clear the text.
 */
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{


    public class RadAutoCompleteBoxPopulateOnGotFocusBehaviour : System.Windows.Interactivity.Behavior<RadAutoCompleteBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.GotFocus += AssociatedObject_GotFocus;
            AssociatedObject.LostFocus += AssociatedObject_LostFocus;
            AssociatedObject.LostKeyboardFocus += AssociatedObject_LostKeyboardFocus;
        }

        private void AssociatedObject_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Text is kept when an item is selected, and the empty check avoids writing SearchText
            // when nothing would change.
            if (AssociatedObject.SelectedItem == null)
            {
                if (!string.IsNullOrEmpty(AssociatedObject.SearchText))
                    AssociatedObject.SearchText = string.Empty;
            }
        }

        private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.SelectedItem == null)
            {
                if (!string.IsNullOrEmpty(AssociatedObject.SearchText))
                    AssociatedObject.SearchText = string.Empty;
            }
        }

        void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
        {
            // Populates with whatever text is present, including an empty string, and only while
            // nothing is selected.
            if (AssociatedObject.SelectedItem == null)
                AssociatedObject.Populate(AssociatedObject.SearchText);
        }


        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
            AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
            AssociatedObject.LostKeyboardFocus -= AssociatedObject_LostKeyboardFocus;
        }
    }
}
