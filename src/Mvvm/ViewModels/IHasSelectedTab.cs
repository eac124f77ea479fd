namespace Jalbebex.Common.Mvvm.ViewModels
{
    /// <summary>
    /// A view model that holds the selected tab index of its TabControl.
    /// </summary>
    public interface IHasSelectedTab
    {
        int SelectedTab { get; set; }
    }
}
