/*
 * Carries the grid a drag began in and the items being dragged as event data. Both are set once in
 * the constructor and are read-only outside it.
 */
using System;
using System.Collections.Generic;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class DragStartedEventArgs : EventArgs
    {
        public RadGridView SourceGrid { get; private set; }

        public IEnumerable<object> DraggedItems { get; private set; }

        public DragStartedEventArgs(RadGridView sourceGrid, IEnumerable<object> draggedItems)
        {
            this.SourceGrid = sourceGrid;
            this.DraggedItems = draggedItems;
        }
    }
}
