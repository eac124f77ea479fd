namespace Jalbebex.Common.WPF.ModalDialog
{
    using System.Collections.ObjectModel;
    using System.Windows.Threading;

    using Jalbebex.Common.Mvvm.Dialogs;
    using Jalbebex.Common.Mvvm.ViewModels;

    /// <summary>
    /// Модель представления сервиса управления модальными диалогами
    /// </summary>
    public class MultiModalDialogService : ViewModel, IModalDialogService
    {
        /// <summary>
        /// Коллекция элементов диалога
        /// </summary>
        private readonly ObservableCollection<ModalDialogWrapperViewModel> _items = new ObservableCollection<ModalDialogWrapperViewModel>();

        /// <summary>
        /// Возвращает коллекцию элементов диалога
        /// </summary>
        public ObservableCollection<ModalDialogWrapperViewModel> Items => _items;

        /// <summary>
        /// Отображает модальный диалог
        /// </summary>
        /// <param name="dataContext">Модальный диалог</param>
        public void ShowDialog(IBaseModalDialogViewModel dataContext)
        {
            ShowDialog(new ModalDialogWrapperViewModel(dataContext));
        }

        /// <summary>
        /// Отображает модальный диалог с возвращаемым результатом
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого результата</typeparam>
        /// <param name="dataContext">Модальный диалог</param>
        /// <returns>Возвращаемый диалогом результат</returns>
        public T ShowDialog<T>(IBaseModalDialogViewModel<T> dataContext)
        {
            ShowDialog(new ModalDialogWrapperViewModel(dataContext));

            // Result is read only after the nested loop in Show has ended, that is, after the
            // dialog closed.
            return dataContext.Result;
        }

        /// <summary>
        /// Отображает обертку над модальным диалогом
        /// </summary>
        /// <param name="dialogWrapper">Обертка над диалогом</param>
        private void ShowDialog(ModalDialogWrapperViewModel dialogWrapper)
        {
            // The wrapper is added before Show because Show blocks; the overlay view displays it
            // while its loop runs.
            Items.Add(dialogWrapper);
            // A dialog opened from inside another dialog's loop is added later and drawn on top.
            // It must close first for the outer Show to return.
            dialogWrapper.Closed += (sender, args) => { Items.Remove(dialogWrapper); };
            dialogWrapper.Show();
        }
    }
}
