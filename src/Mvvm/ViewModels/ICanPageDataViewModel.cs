namespace Jalbebex.Common.Mvvm.ViewModels
{
    /// <summary>
    /// A view model that loads one page of data from the server when the pager moves.
    /// </summary>
    public interface ICanPageDataViewModel
    {
        void StartDataRequest(int pageIndex);
    }
}
