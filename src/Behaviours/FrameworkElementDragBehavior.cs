/*
 * Starts a move drag when the mouse leaves the element with the left button held and the element's
 * DataContext implements IDragDropHandler. That DataContext is the dragged data.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Jalbebex.Common.WPF.Behaviours
{
    public class FrameworkElementDragBehavior : Behavior<FrameworkElement>
    {
        protected bool IsMousePressed;

        protected override void OnAttached()
        {
            base.OnAttached();
            // Registered with handledEventsToo, so presses and releases that inner controls mark
            // handled still update the flag.
            AssociatedObject.AddHandler(UIElement.MouseLeftButtonDownEvent,
                new MouseButtonEventHandler((o, args) => { IsMousePressed = true; }), true);

            AssociatedObject.AddHandler(UIElement.MouseLeftButtonUpEvent,
                new MouseButtonEventHandler((o, args) => { IsMousePressed = false; }), true);

            AssociatedObject.AddHandler(UIElement.MouseLeaveEvent, new MouseEventHandler(AssociatedObjectMouseLeaveHandler),
                true);
        }

        private void AssociatedObjectMouseLeaveHandler(object sender, MouseEventArgs args)
        {
            if (IsMousePressed && AssociatedObject.DataContext is IDragDropHandler)
            {
                var data = new DataObject();
                var item = AssociatedObject.DataContext;

                if (item != null)
                {
                    // The data's format is named after the item's runtime type. The drop side
                    // reads the first format back.
                    data.SetData(item.GetType(), item);
                    // DoDragDrop blocks until the drop completes or is cancelled.
                    DragDrop.DoDragDrop(AssociatedObject, data, DragDropEffects.Move);
                    // The drag took the button release, so it is not seen by the handler above.
                    IsMousePressed = false;
                }
            }
        }
    }
}
