/*
 * Provides an attached property that runs an ICommand whenever a RadDateTimePicker's selection
 * changes, passing the picker's SelectedValue. Setting the property hooks SelectionChanged, and
 * clearing it unhooks that event. The static handler looks the command up on the sender, so the
 * same handler works for any number of pickers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{
    public class RadDateTimeAttachedBehaviour
    {
        public static DependencyProperty SelectionChangedCommandProperty
            = DependencyProperty.RegisterAttached("SelectionChangedCommand", typeof(ICommand), typeof(RadDateTimeAttachedBehaviour), new FrameworkPropertyMetadata(SelectionChangedCommandChanged));

        public static void SetSelectionChangedCommand(DependencyObject target, ICommand value)
        {
            target.SetValue(SelectionChangedCommandProperty, value);
        }

        public static ICommand GetSelectionChangedCommand(DependencyObject target)
        {
            return (ICommand)target.GetValue(SelectionChangedCommandProperty);
        }


        /// <summary>
        /// Only null-to-value and value-to-null transitions change the subscription, so replacing
        /// one command with another keeps the existing handler. Targets that are not a
        /// RadDateTimePicker are left alone.
        /// </summary>
        private static void SelectionChangedCommandChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var radDateTimePicker = target as RadDateTimePicker;

            if (null != radDateTimePicker)
            {
                if (null != e.NewValue && null == e.OldValue)
                {
                    radDateTimePicker.SelectionChanged += DateTimePickerOnSelectionChanged;
                }
                else if (null == e.NewValue && null != e.OldValue)
                {
                    radDateTimePicker.SelectionChanged -= DateTimePickerOnSelectionChanged;
                }
            }
        }

        private static void DateTimePickerOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            var radDateTimePicker = (RadDateTimePicker)sender;
            // Reading the property when the event fires means the most recently assigned command
            // runs.
            var command = (ICommand)radDateTimePicker.GetValue(SelectionChangedCommandProperty);
            // The picker's SelectedValue, not the event args, is the command parameter.
            command.Execute(radDateTimePicker.SelectedValue);
        }
    }
}
