/*
 * Holds the texts of a two-button question and turns each button command into a close: the chosen
 * result is stored, passed to the optional callback and then announced through CmdClosedExecuted.
 */
using System;
using Prism.Commands;
using Jalbebex.Common.Mvvm.ViewModels;

namespace Jalbebex.Common.Mvvm.Dialogs
{
    /// <summary>
    /// A question with OK and Cancel; the result is true for OK.
    /// </summary>
    public class ConfirmDialogViewModel : ViewModel, IBaseModalDialogViewModel<bool>
    {
        private readonly Action<bool> _onClosed;

        /// <param name="onClosed">Called with the result when the dialog closes; may be null.</param>
        public ConfirmDialogViewModel(string title, string message, string btnOkText, string btnCancelText, Action<bool> onClosed)
        {
            Title = title;
            Message = message;
            BtnOkText = btnOkText;
            BtnCancelText = btnCancelText;
            _onClosed = onClosed;
            CmdOk = new DelegateCommand(() => Close(true));
            CmdCancel = new DelegateCommand(() => Close(false));
        }

        public string Title { get; }

        public string Message { get; }

        public string BtnOkText { get; }

        public string BtnCancelText { get; }

        public DelegateCommand CmdOk { get; }

        public DelegateCommand CmdCancel { get; }

        /// <summary>
        /// False until a button command runs.
        /// </summary>
        public bool Result { get; private set; }

        public event EventHandler CmdClosedExecuted;

        private void Close(bool result)
        {
            // Result is set before the callback and the event, so both see the chosen value;
            // pressing a button again repeats all three steps.
            Result = result;
            _onClosed?.Invoke(result);
            CmdClosedExecuted?.Invoke(this, EventArgs.Empty);
        }
    }
}
