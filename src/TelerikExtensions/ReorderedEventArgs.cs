/*
 * Carries the grid and the dragged items of a finished reorder; both are set once in the
 * constructor and have private setters.
 */
using System;
using System.Collections.Generic;
using Telerik.Windows.Controls.GridView;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class ReorderedEventArgs : EventArgs
    {
        public GridViewDataControl SourceGrid { get; private set; }
        public IEnumerable<object> DraggedItems { get; private set; }

        public ReorderedEventArgs(GridViewDataControl sourceGrid, IEnumerable<object> draggedItems)
        {
            this.SourceGrid = sourceGrid;
            this.DraggedItems = draggedItems;
        }
    }
}
