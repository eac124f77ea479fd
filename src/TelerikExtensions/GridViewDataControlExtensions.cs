/*
 * Finds the row container that displays a given data item in a grid. Without grouping, the grid's
 * item container generator answers directly. With grouping, the top-level containers are group
 * rows, so the search walks the realized children of each virtualizing panel and descends into
 * group rows until it finds a row whose Item is the same reference.
 */
using System.Linq;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public static class GridViewDataControlExtensions
    {
        /// <summary>
        /// Returns the first match in panel order, or null. Only containers the panel has realized
        /// are searched, and items are compared by reference.
        /// </summary>
        internal static RadRowItem GetContainerFromItemRecursive(this BaseItemsControl itemsControl, object dataItem)
        {
            RadRowItem returnCandidate = null;
            var panel = itemsControl.ChildrenOfType<GridViewVirtualizingPanel>().FirstOrDefault();
            if (itemsControl != null && panel != null)
            {
                foreach (var child in panel.Children)
                {
                    var childGroup = child as GridViewGroupRow;
                    var childRow = child as GridViewRow;
                    if (childGroup != null)
                    {
                        returnCandidate = childGroup.GetContainerFromItemRecursive(dataItem);
                    }
                    if (childRow != null)
                    {
                        if (childRow.Item == dataItem)
                        {
                            returnCandidate = childRow;
                        }
                    }
                    if (returnCandidate != null)
                    {
                        return returnCandidate;
                    }
                }
            }
            return returnCandidate;
        }

        /// <summary>
        /// Returns null for a null item or grid, or when the generator's container is not a
        /// RadRowItem.
        /// </summary>
        internal static RadRowItem GetContainerFromDataItem(this GridViewDataControl dataControl, object item)
        {
            if (item == null || dataControl == null)
            {
                return null;
            }

            if (dataControl.IsGrouping)
            {
                return dataControl.GetContainerFromItemRecursive(item);
            }

            return dataControl.ItemContainerGenerator.ContainerFromItem(item) as RadRowItem;
        }
    }

}
