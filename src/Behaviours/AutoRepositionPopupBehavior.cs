/*
 * Refreshes an open popup's placement whenever its placement target's layout updates. The target
 * is read once, on attaching, so a PlacementTarget set later is not watched.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Jalbebex.Common.WPF.Behaviours
{
    public class AutoRepositionPopupBehavior : Behavior<Popup>
    {
        public Point StartPoint = new Point(0.0, 0.0);
        public Point EndPoint = new Point(0.0, 0.0);

        protected override void OnAttached()
        {
            base.OnAttached();
            if (AssociatedObject.PlacementTarget != null)
            {
                AssociatedObject.PlacementTarget.LayoutUpdated += OnPopupTargetLayoutUpdated;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject.PlacementTarget != null)
            {
                AssociatedObject.PlacementTarget.LayoutUpdated -= OnPopupTargetLayoutUpdated;
            }
        }

        private void OnPopupTargetLayoutUpdated(object sender, EventArgs e)
        {
            if (AssociatedObject.IsOpen)
            {
                ResetPopUp();
            }
        }

        public void ResetPopUp()
        {
            var random = new Random();
            // The X offset is random and below 0.001, so each rectangle differs from the current
            // one and the assignment registers as a change, and placement is recomputed. The size
            // stays 75 by 25.
            AssociatedObject.PlacementRectangle = new Rect(new Point(random.NextDouble()/1000, 0), new Size(75, 25));
        }
    }
}
