namespace Jalbebex.Common.WPF.Behaviours
{
    using System.Windows;

    /// <summary>
    /// A view model that takes part in dragging and dropping between elements.
    /// </summary>
    public interface IDragDropHandler
    {
        bool AcceptsDrop(IDataObject data);

        void DraggedIn(IDataObject data);

        void DraggedOut(IDataObject data);
    }
}
