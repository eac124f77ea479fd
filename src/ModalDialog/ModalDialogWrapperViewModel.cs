namespace Jalbebex.Common.WPF.ModalDialog
{
    using System;
    using System.Windows.Interop;
    using System.Windows.Threading;

    using Jalbebex.Common.Mvvm.ViewModels;
    using Jalbebex.Common.Mvvm.Dialogs;

    /// <summary>
    /// Модель обертки над модальным диалогом
    /// </summary>
    public class ModalDialogWrapperViewModel : ViewModel
    {
        /// <summary>
        /// Фрейм диспетчера сообщений, который обрабатывает отображение модального диалога
        /// </summary>
        private DispatcherFrame _messageBoxFrame;

        /// <summary>
        /// Модальный диалог
        /// </summary>
        private readonly IBaseModalDialogViewModel _dialog;

        /// <summary>
        /// Возвращает модальный диалог
        /// </summary>
        public IBaseModalDialogViewModel Dialog => _dialog;

        /// <summary>
        /// Создает экземпляр обертки над модальным диалогом
        /// </summary>
        /// <param name="dialog">Модальный диалог</param>
        public ModalDialogWrapperViewModel(IBaseModalDialogViewModel dialog)
        {
            _dialog = dialog;
        }

        /// <summary>
        /// Отображает модальный диалог
        /// </summary>
        public void Show()
        {
            // Subscribe before pushing the frame: PushFrame blocks, and only closing the dialog
            // ends it.
            _dialog.CmdClosedExecuted += OnClosed;

            // PushModal and PopModal bracket the nested loop, so ComponentDispatcher reports the
            // thread as modal while the dialog is open.
            ComponentDispatcher.PushModal();
            _messageBoxFrame = new DispatcherFrame(true);
            // This runs a nested message loop. Show returns only after OnClosed sets Continue to
            // false.
            Dispatcher.PushFrame(_messageBoxFrame);
            ComponentDispatcher.PopModal();
        }

        /// <summary>
        /// Событие закрытия модального диалога
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Обработчик события закрытия модального диалога
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        protected virtual void OnClosed(object sender, EventArgs e)
        {
            // This is null when the dialog closes before Show ran.
            if (_messageBoxFrame != null)
                _messageBoxFrame.Continue = false;

            Closed?.Invoke(sender, e);
        }
    }
}
