/*
 * Keeps a RadGridView from showing a column twice when its rows are grouped by that column.
 * Columns used for grouping are hidden, and they are shown again when that grouping is removed.
 * Attaching handles groups that already exist, and the Grouped event handles later changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{
    public class HideGroupingColumnBehaviour : Behavior<RadGridView>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Grouped += AssociatedObject_Grouped;
            // Hide the column group is already grouped
            if (AssociatedObject.GroupDescriptors.Any())
            {
                // Only column-based descriptors name a column, so other descriptor kinds are
                // skipped. Columns that are not groupable keep their current visibility.
                foreach (var item in AssociatedObject.GroupDescriptors.OfType<ColumnGroupDescriptor>())
                {
                    if (item.Column.IsGroupable)
                        item.Column.IsVisible = false;
                }
            }    
        }

        void AssociatedObject_Grouped(object sender, GridViewGroupedEventArgs e)
        {
            // Place hides the column and Remove shows it; any other grouping action leaves
            // visibility unchanged.
            if (e.Action == GroupingEventAction.Place)
                SetColumnVisibility(e, false);
            if (e.Action == GroupingEventAction.Remove)
                SetColumnVisibility(e, true);
        }

        private static void SetColumnVisibility(GridViewGroupedEventArgs e, bool isVisible)
        {
            // A descriptor that is not a ColumnGroupDescriptor makes this call do nothing.
            var groupDescriptor = e.GroupDescriptor as ColumnGroupDescriptor;
            if (groupDescriptor != null)
            {
                if (groupDescriptor.Column.IsGroupable)
                    groupDescriptor.Column.IsVisible = isVisible;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Grouped -= AssociatedObject_Grouped;
        }

    }


}
