namespace Jalbebex.Common.WPF.ModalDialog
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Shows the dialog view model it gets as DataContext through the templates of its default
    /// style (Themes/Generic.xaml).
    /// </summary>
    public class ModalDialogControl : ContentControl
    {
        static ModalDialogControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ModalDialogControl), new FrameworkPropertyMetadata(typeof(ModalDialogControl)));
        }
    }
}
