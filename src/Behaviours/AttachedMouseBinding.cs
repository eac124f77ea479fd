/*
 * Attached Command property for input bindings. Setting it on an InputBinding, such as a
 * MouseBinding, copies the new command into that binding's own Command.
 */
using System.Windows;
using System.Windows.Input;

namespace Jalbebex.Common.WPF.Behaviours
{
    public class AttachedMouseBinding
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command", typeof(ICommand), typeof(AttachedMouseBinding),
            new FrameworkPropertyMetadata(CommandChanged));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);    
        }

        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var m = d as InputBinding;
            var c = e.NewValue as ICommand;
            // On any other object the value is only stored. Setting null on a binding clears its
            // Command.
            if (m != null)
            {
                m.Command = c;
            }
        }
    }
}
