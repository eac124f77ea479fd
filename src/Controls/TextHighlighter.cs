/*
 * Attached Text property that highlights its value inside every TextBlock under the element it is
 * set on. Each change schedules a pass on the current dispatcher at SystemIdle priority and aborts
 * a pass still pending, so rapid changes end in one pass with the latest value. The pending
 * operation is a single static field shared by all elements, so a change on one element can abort
 * a pass queued for another. Each pass rebuilds the TextBlocks' Inlines, with matches in
 * highlighted runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace Jalbebex.Common.WPF.Controls
{
    public static class TextHighlighter
    {
        public static readonly Brush DefaultHighlightBrush = Brushes.LightSkyBlue;

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached(
                "Text",
                typeof (string),
                typeof (TextHighlighter),
                new PropertyMetadata(string.Empty, TextChanged));

        private static DispatcherOperation operation;

        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textElement = d as UIElement;

            if (textElement != null)
            {
                // A null value becomes an empty pattern, which later restores plain text.
                HighlightTextAsync(textElement, (e.NewValue?.ToString() ?? ""), DefaultHighlightBrush);
            }
        }

        public static void SetText(DependencyObject obj, string value)
        {
            obj.SetValue(TextProperty, value);
        }

        public static string GetText(DependencyObject obj)
        {
            return (string) obj.GetValue(TextProperty);
        }

        internal static void HighlightTextAsync(UIElement parent, string pattern, Brush color)
        {
            // The lock guards the shared operation field across threads.
            lock (typeof (TextHighlighter))
            {
                if (operation != null &&
                    operation.Status != DispatcherOperationStatus.Completed)
                {
                    operation.Abort();
                }

                // CurrentDispatcher belongs to the calling thread. From the property callback,
                // that is the element's thread.
                operation = Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => HighlightText(parent, pattern, color)),
                    DispatcherPriority.SystemIdle);
            }
        }

        private static void HighlightText(UIElement parent, string pattern, Brush color)
        {
            if (parent == null)
            {
                return;
            }

            var textBlocks = WpfHelper.FindChildrenOfType<TextBlock>(parent);

            foreach (var textBlock in textBlocks)
            {
                if (string.IsNullOrEmpty(pattern))
                {
                    // An empty pattern flattens the TextBlock to one plain run of its current
                    // text, removing earlier highlights.
                    var text = textBlock.Text;
                    textBlock.Inlines.Clear();
                    textBlock.Inlines.Add(text);
                }
                else
                {
                    var str = textBlock.Text ?? string.Empty;
                    var startIndex = 0;
                    var endIndex = 0;
                    // Existing inlines are cleared only after Text was read, so highlighting again
                    // works on the plain text instead of stacking runs.
                    textBlock.Inlines.Clear();
                    // Matching ignores case, ordinally, so a match is exactly as long as the
                    // pattern, and resumes after each match, so matches never overlap. For example,
                    // "ana" in "Banana" gives "B", [ana], "na".
                    while ((endIndex = str.IndexOf(pattern, (startIndex),
                        System.StringComparison.OrdinalIgnoreCase)) >= 0)
                    {
                        textBlock.Inlines.Add(str.Substring(startIndex, endIndex - startIndex));
                        var run = new Run();
                        run.Background = color;
                        // The run takes its text from the source, so casing is kept: "ana" in
                        // "BANANA" shows as "ANA".
                        run.Text = str.Substring(endIndex, pattern.Length);
                        textBlock.Inlines.Add(run);
                        startIndex = endIndex + pattern.Length;
                    }
                    // Add any remaining text
                    if (startIndex < str.Length)
                    {
                        textBlock.Inlines.Add(str.Substring(startIndex, str.Length - startIndex));
                    }
                }
            }
        }
    }
}
