/*
 * Carries the grid, the dragged items and the target drop index of a reorder that is about to
 * happen, as cancellable event data.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Telerik.Windows.Controls.GridView;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class ReorderingEventArgs : CancelEventArgs
    {
        public GridViewDataControl SourceGrid { get; private set; }
        public IEnumerable<object> DraggedItems { get; private set; }

        public int DropIndex { get; private set; }

        /// <summary>
        /// Cancel starts as false; a handler may set it to true.
        /// </summary>
        public ReorderingEventArgs(GridViewDataControl sourceGrid, IEnumerable<object> draggedItems, int dropIndex)
            : base(false)
        {
            this.SourceGrid = sourceGrid;
            this.DraggedItems = draggedItems;
            this.DropIndex = dropIndex;
        }
    }
}
