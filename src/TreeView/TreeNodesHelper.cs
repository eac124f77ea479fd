using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalbebex.Common.Mvvm.ViewModels;

namespace Jalbebex.Common.WPF.TreeView
{
    /// <summary>
    /// Text of a selection made with recursive checking.
    /// </summary>
    public static class TreeNodesHelper
    {
        /// <summary>
        /// The names of the selected items that have no selected ancestor, joined with ", ". Stops
        /// early, with what it has, once shouldStop returns true.
        /// </summary>
        public static string SerializeTreeNodesToString(IList items, Func<bool> shouldStop)
        {
            var names = new List<string>();
            var selected = items?.Cast<object>().ToArray() ?? new object[0];
            foreach (var item in selected)
            {
                if (shouldStop())
                    break;
                if (!HasSelectedAncestor(item as ITreeNode, selected))
                    names.Add(GenericTreeNode.GetName(item));
            }
            return string.Join(", ", names);
        }

        private static bool HasSelectedAncestor(ITreeNode node, object[] selected)
        {
            for (var parent = node?.ParentNode; parent != null; parent = parent.ParentNode)
            {
                if (selected.Contains(parent))
                    return true;
            }
            return false;
        }
    }
}
