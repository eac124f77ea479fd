/*
 * Draws a hot-key badge on an element: a dark rounded rectangle holding the key name in white
 * Verdana, placed according to the position value. The badge's width is estimated from the
 * character count times a mean character width, not measured. Like the drop highlight, it is added
 * to the adorner layer and then shown and hidden through Visibility.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Jalbebex.Common.Infrastructure.HotKeys;

namespace Jalbebex.Common.WPF.Behaviours
{
    public class HotKeyAdorner : Adorner
    {
        private readonly AdornerLayer _adornerLayer;
        private readonly Key _hotKey;
        private readonly HotKeyPositionEnum _position;
        /// <summary>
        /// Layout values are in device-independent units. Each character counts as _meanCharWidth
        /// wide, and _verticalTextIndent lifts the badge upward.
        /// </summary>
        private int _fontSize = 12;
        private int _textPaddingHorizontal = 10;
        private int _textPaddingVertical = 1;
        private int _meanCharWidth = 7;
        private int _verticalTextIndent = 6;

        public HotKeyAdorner(UIElement adornedElement, Key hotKey, HotKeyPositionEnum position)
            : base(adornedElement)
        {
            _hotKey = hotKey;
            _position = position;
            _adornerLayer = AdornerLayer.GetAdornerLayer(AdornedElement);
            var adorners = _adornerLayer.GetAdorners(AdornedElement);
            // The badge is added only when the element has no adorners yet. Otherwise this
            // instance never joins the layer and is not drawn.
            if (adorners == null || adorners.Length == 0)
            {
                _adornerLayer.Add(this);
            }

            IsHitTestVisible = false;
        }

        public void Update()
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
            var hotKeyStr = _hotKey.ToString();
            // Digit keys are named D0 to D9, so "D5" is shown as "5". Other names, such as "Down"
            // or "D", are kept.
            if (_hotKey >= Key.D0 && _hotKey <= Key.D9)
                hotKeyStr = hotKeyStr.TrimStart(new[] {'D'});
            var (hotKeyStrPoint, backgroundPoint, hotKeyStrSize) = GetPoints(hotKeyStr.Length);
            // Background height is 2*1 + 12 + 3 = 17. Width is 2*10 plus the text estimate, so
            // "F5" gives 20 + 14 = 34.
            drawingContext.DrawRoundedRectangle(
                new SolidColorBrush(Colors.DimGray) {Opacity = .9},
                new Pen(new SolidColorBrush(Colors.LightGray), 1),
                new Rect(backgroundPoint,
                    new Size(_textPaddingHorizontal*2 + hotKeyStrSize, _textPaddingVertical*2 + _fontSize + 3)),
                3, 3);
            drawingContext.DrawText(new FormattedText(
                hotKeyStr,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface("Verdana"),
                _fontSize,
                Brushes.White), hotKeyStrPoint);
        }

        /// <summary>
        /// Returns the text origin, the background origin shifted up and left by the padding, and
        /// the estimated text width. For a 100 by 40 element and "F5" (width 14), Top puts the text
        /// at (50, 24), and Left puts it at (66, 13) with the background at (56, 12). Any other
        /// position leaves the text at (0, 0).
        /// </summary>
        private (Point, Point, int) GetPoints(int textLengh)
        {
            var adornmentPoint = new Point();
            var size = textLengh*_meanCharWidth;

            switch (_position)
            {
                case HotKeyPositionEnum.Top:
                    adornmentPoint = new Point(AdornedElement.RenderSize.Width/2,
                        AdornedElement.RenderSize.Height - AdornedElement.RenderSize.Height/4 - _verticalTextIndent);
                    break;
                case HotKeyPositionEnum.Left:
                    adornmentPoint = new Point(
                        AdornedElement.RenderSize.Width - _textPaddingHorizontal*2 - size,
                        AdornedElement.RenderSize.Height/2 - _textPaddingVertical - _verticalTextIndent);
                    break;
            }

            var backgroundPoint = new Point(adornmentPoint.X - _textPaddingHorizontal,
                adornmentPoint.Y - _textPaddingVertical);

            return (adornmentPoint, backgroundPoint, size);
        }
    }
}
