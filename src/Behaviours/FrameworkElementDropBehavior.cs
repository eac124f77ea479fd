/*
 * Makes an element a drop target whose DataContext, if it implements IDragDropHandler, decides
 * whether dragged data is accepted. DragEnter creates the highlight adorner the first time,
 * DragOver shows it and sets the allowed effect, and DragLeave and Drop hide it. An accepted drop
 * passes the data to the target first, then tells the dragged object, when it is a handler itself,
 * that it moved out.
 */
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;

namespace Jalbebex.Common.WPF.Behaviours
{
    public class FrameworkElementDropBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Created on the first DragEnter and reused for every later drag over this element.
        /// </summary>
        private FrameworkElementAdorner _adorner;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.AllowDrop = true;
            AssociatedObject.DragEnter += AssociatedObject_DragEnter;
            AssociatedObject.DragOver += AssociatedObject_DragOver;
            AssociatedObject.DragLeave += AssociatedObject_DragLeave;
            AssociatedObject.Drop += AssociatedObject_Drop;
        }

        private void AssociatedObject_Drop(object sender, DragEventArgs e)
        {
            var dataContext = AssociatedObject.DataContext;
            var dragDrop = dataContext as IDragDropHandler;

            if (dragDrop != null && dragDrop.AcceptsDrop(e.Data))
            {
                dragDrop.DraggedIn(e.Data);
                (e.Data.GetData(e.Data.GetFormats().First()) as IDragDropHandler)?.DraggedOut(e.Data);
            }

            _adorner?.Remove();
            e.Handled = true;
        }

        private void AssociatedObject_DragLeave(object sender, DragEventArgs e)
        {
            _adorner?.Remove();
            e.Handled = true;
        }

        private void AssociatedObject_DragOver(object sender, DragEventArgs e)
        {
            var dataContext = AssociatedObject.DataContext;
            var dragDrop = dataContext as IDragDropHandler;

            if (dragDrop != null)
            {
                // Starts at None and becomes Move only when the handler accepts, so refused data
                // shows the no-drop cursor.
                e.Effects = DragDropEffects.None;

                if (dragDrop.AcceptsDrop(e.Data))
                {
                    e.Effects = DragDropEffects.Move;
                }

                _adorner?.Update();
            }
            e.Handled = true;
        }

        private void AssociatedObject_DragEnter(object sender, DragEventArgs e)
        {
            if (_adorner == null)
            {
                _adorner = new FrameworkElementAdorner(sender as UIElement);
            }

            e.Handled = true;
        }
    }
}
