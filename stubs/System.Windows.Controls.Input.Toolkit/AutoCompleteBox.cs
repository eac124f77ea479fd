// Stand-in for the WPF Toolkit's AutoCompleteBox (System.Windows.Controls.Input.Toolkit): only what this library and its programs call; see README.md.
namespace System.Windows.Controls
{
    using System.Collections;

    /// <summary>
    /// A text box that asks for suggestions: when Text changes to at least MinimumPrefixLength
    /// characters it sets SearchText and raises Populating. No template, drop-down or own
    /// filtering; MinimumPopulateDelay is kept but populating is not delayed.
    /// </summary>
    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((AutoCompleteBox)d).OnTextChanged((string)e.NewValue)));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(AutoCompleteBox));

        public event PopulatingEventHandler Populating;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// The text the last populate was for.
        /// </summary>
        public string SearchText { get; private set; } = string.Empty;

        /// <summary>
        /// Milliseconds to wait after typing before populating (kept only).
        /// </summary>
        public int MinimumPopulateDelay { get; set; }

        public int MinimumPrefixLength { get; set; } = 1;

        /// <summary>
        /// True from a populate that a text change started until PopulateComplete.
        /// </summary>
        public bool UserCalledPopulate { get; private set; }

        /// <summary>
        /// Tells the box that ItemsSource holds the items for SearchText.
        /// </summary>
        public void PopulateComplete()
        {
            UserCalledPopulate = false;
        }

        private void OnTextChanged(string text)
        {
            SearchText = text ?? string.Empty;
            if (SearchText.Length < MinimumPrefixLength)
            {
                return;
            }
            UserCalledPopulate = true;
            var e = new PopulatingEventArgs(SearchText);
            Populating?.Invoke(this, e);
            if (!e.Cancel)
            {
                PopulateComplete();
            }
        }
    }
}
