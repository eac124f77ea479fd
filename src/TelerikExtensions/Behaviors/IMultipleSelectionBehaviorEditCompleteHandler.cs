using System.Collections;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{
    /// <summary>
    /// A view model told when the grid's selection edit has been merged into its list.
    /// </summary>
    public interface IMultipleSelectionBehaviorEditCompleteHandler
    {
        void OnEditComplete(IList selectedItems, IList addedItems, IList removedItems);
    }
}
