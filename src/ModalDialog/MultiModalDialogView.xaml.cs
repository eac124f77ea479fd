namespace Jalbebex.Common.WPF.ModalDialog
{
    using System.Windows.Controls;

    /// <summary>
    /// Представление сервиса управления модальными диалогами
    /// </summary>
    public partial class MultiModalDialogView
    {
        /// <summary>
        /// Создает экземпляр сервиса управления модальными диалогами
        /// </summary>
        /// <param name="context">Конетекст данных</param>
        public MultiModalDialogView(MultiModalDialogService context)
        {
            InitializeComponent();

            // DataContext is set after InitializeComponent, and the overlay's bindings to Items
            // resolve against the service.
            DataContext = context;
        }
    }
}
