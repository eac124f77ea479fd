// Stand-in for the WPF Toolkit's AutoCompleteBox (System.Windows.Controls.Input.Toolkit): only what this library and its programs call; see README.md.
namespace System.Windows.Controls
{
    /// <summary>
    /// Raised before the box populates its items; a handler that sets Cancel populates them itself
    /// and then calls <see cref="AutoCompleteBox.PopulateComplete"/>.
    /// </summary>
    public class PopulatingEventArgs : RoutedEventArgs
    {
        public PopulatingEventArgs(string parameter)
        {
            Parameter = parameter;
        }

        /// <summary>
        /// The text to populate for.
        /// </summary>
        public string Parameter { get; }

        public bool Cancel { get; set; }
    }

    public delegate void PopulatingEventHandler(object sender, PopulatingEventArgs e);
}
