namespace Jalbebex.Common.Mvvm.Dialogs
{
    /// <summary>
    /// Shows a dialog and returns when it has closed.
    /// </summary>
    public interface IModalDialogService
    {
        void ShowDialog(IBaseModalDialogViewModel dataContext);

        T ShowDialog<T>(IBaseModalDialogViewModel<T> dataContext);
    }
}
