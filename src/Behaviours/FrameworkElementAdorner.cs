/*
 * Drop highlight that draws a translucent cornflower-blue rectangle over the adorned element. It
 * joins the element's adorner layer once, on construction, and afterwards is only shown or hidden
 * through Visibility.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Jalbebex.Common.WPF.Behaviours
{
    internal class FrameworkElementAdorner : Adorner
    {
        private readonly AdornerLayer _adornerLayer;

        public FrameworkElementAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // The element needs an adorner layer above it, such as the one a Window provides.
            // Otherwise GetAdornerLayer returns null.
            _adornerLayer = AdornerLayer.GetAdornerLayer(AdornedElement);
            _adornerLayer.Add(this);
            // Not hit-testable, so drag events keep reaching the element underneath.
            IsHitTestVisible = false;
        }

        internal void Update()
        {
            _adornerLayer.Update(AdornedElement);
            Visibility = Visibility.Visible;
        }

        public void Remove()
        {
            Visibility = Visibility.Hidden;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Sized from RenderSize, the element's arranged size, and drawn from its origin.
            var renderSize = new Rect(AdornedElement.RenderSize);
            var fill = new SolidColorBrush(Colors.CornflowerBlue) {Opacity = 0.3};
            var stroke = new Pen(new SolidColorBrush(Colors.CornflowerBlue) {Opacity = 0.8}, 2);
            drawingContext.DrawRectangle(fill, stroke, renderSize);
        }
    }
}
