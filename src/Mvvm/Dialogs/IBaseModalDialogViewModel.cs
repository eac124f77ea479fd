using System;

namespace Jalbebex.Common.Mvvm.Dialogs
{
    /// <summary>
    /// A dialog shown by an IModalDialogService; it raises CmdClosedExecuted when it closes.
    /// </summary>
    public interface IBaseModalDialogViewModel
    {
        event EventHandler CmdClosedExecuted;
    }

    /// <summary>
    /// A dialog with a result, read once it has closed.
    /// </summary>
    public interface IBaseModalDialogViewModel<out T> : IBaseModalDialogViewModel
    {
        T Result { get; }
    }
}
