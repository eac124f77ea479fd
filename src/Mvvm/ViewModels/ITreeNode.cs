using System.Collections.Generic;

namespace Jalbebex.Common.Mvvm.ViewModels
{
    /// <summary>
    /// An item that the tree views show with its children and that knows its parent.
    /// </summary>
    public interface ITreeNode
    {
        IEnumerable<object> ChildNodes { get; }

        string Name { get; }

        ITreeNode ParentNode { get; }
    }
}
