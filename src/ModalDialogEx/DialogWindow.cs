namespace Jalbebex.Common.WPF.ModalDialogEx
{
    using System.Windows;

    /// <summary>
    /// Base window of the library's dialogs.
    /// </summary>
    public class DialogWindow : Window
    {
    }
}
