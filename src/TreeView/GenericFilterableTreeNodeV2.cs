using System;
using System.Linq;

namespace Jalbebex.Common.WPF.TreeView
{
    /// <summary>
    /// Tree node that hides itself while a filter pattern matches neither it nor anything below it.
    /// </summary>
    public class GenericFilterableTreeNodeV2 : GenericTreeNode
    {
        private string pattern;
        private bool isVisible = true;

        public GenericFilterableTreeNodeV2(object payload, GenericTreeNode parent, bool areParentsCheckedRecursively, bool areChildrenCheckedRecursively, bool expandParentOnCheck)
            : base(payload, parent, areParentsCheckedRecursively, areChildrenCheckedRecursively, expandParentOnCheck)
        {
        }

        /// <summary>
        /// Passed down to all children, then the visibility is updated.
        /// </summary>
        public string Pattern
        {
            set
            {
                this.pattern = value;
                foreach (var child in this.Children.OfType<GenericFilterableTreeNodeV2>())
                    child.Pattern = value;
                this.UpdateVisibility();
            }
        }

        /// <summary>
        /// Name contains the pattern, ignoring case; false for an empty pattern.
        /// </summary>
        public bool IsNameMatched => !string.IsNullOrEmpty(this.pattern) && this.Name != null && this.Name.IndexOf(this.pattern, StringComparison.CurrentCultureIgnoreCase) >= 0;

        /// <summary>
        /// Shows the node whatever the pattern (set for the children of a selected node).
        /// </summary>
        public bool IsMatched { get; set; }

        /// <summary>
        /// Bound to the tree item's Visibility.
        /// </summary>
        public bool IsVisible
        {
            get { return this.isVisible; }
            private set { this.isVisible = value; this.OnPropertyChanged("IsVisible"); }
        }

        /// <summary>
        /// Shown when the pattern is empty, the node is matched by name or by IsMatched, or a child
        /// is shown.
        /// </summary>
        public void UpdateVisibility()
        {
            this.IsVisible = string.IsNullOrEmpty(this.pattern) || this.IsNameMatched || this.IsMatched
                || this.Children.OfType<GenericFilterableTreeNodeV2>().Any(c => c.IsVisible);
        }
    }
}
