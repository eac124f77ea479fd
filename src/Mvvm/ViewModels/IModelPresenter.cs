namespace Jalbebex.Common.Mvvm.ViewModels
{
    /// <summary>
    /// A wrapper whose identity is the model it presents (TreeViewV3.DefaultMatcher).
    /// </summary>
    public interface IModelPresenter
    {
        object Model { get; }
    }
}
