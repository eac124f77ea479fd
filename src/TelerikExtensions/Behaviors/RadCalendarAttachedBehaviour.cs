/*
 * Provides an attached property that runs an ICommand whenever a RadCalendar's selection changes,
 * passing the calendar's SelectedDates as the parameter. Setting the property hooks the calendar's
 * SelectionChanged event, and clearing it unhooks that event. The handler is static and reads the
 * command back from the sender, so one handler serves every calendar.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{
    public class RadCalendarAttachedBehaviour
    {
        public static DependencyProperty SelectionChangedCommandProperty
            =  DependencyProperty.RegisterAttached("SelectionChangedCommand", typeof(ICommand), typeof(RadCalendarAttachedBehaviour), new FrameworkPropertyMetadata(SelectionChangedCommandChanged));

        public static void SetSelectionChangedCommand(DependencyObject target, ICommand value)
        {
            target.SetValue(SelectionChangedCommandProperty, value);
        }

        public static ICommand GetSelectionChangedCommand(DependencyObject target)
        {
            return (ICommand)target.GetValue(SelectionChangedCommandProperty);
        }


        /// <summary>
        /// Subscribes only on a null-to-value change and unsubscribes only on a value-to-null
        /// change, so swapping one command for another keeps the single existing subscription.
        /// Targets other than RadCalendar are ignored.
        /// </summary>
        private static void SelectionChangedCommandChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var radCalendar = target as RadCalendar;

            if (null != radCalendar)
            {
                if (null != e.NewValue && null == e.OldValue)
                {
                    radCalendar.SelectionChanged += CalendarOnMultiSelectionChanged;
                }
                else if (null == e.NewValue && null != e.OldValue)
                {
                    radCalendar.SelectionChanged -= CalendarOnMultiSelectionChanged;
                }
            }
        }

        private static void CalendarOnMultiSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            var radCalendar = (RadCalendar) sender;
            // The command is read when the event fires, so a replaced command takes effect without
            // resubscribing.
            var command = (ICommand) radCalendar.GetValue(SelectionChangedCommandProperty);
            command.Execute(radCalendar.SelectedDates);
        }
    }
}
