namespace Jalbebex.Common.WPF.Navigation
{
    using System.Windows;
    using System.Windows.Controls;

    using Prism.Events;

    using Jalbebex.Common.Mvvm.ViewModels;
    using Jalbebex.Common.Mvvm.ViewModels.Events;

    /// <summary>
    /// Реализует навигацию по вложенным индексам
    /// </summary>
    public class AnchorNavigator
    {
        /// <summary>
        /// Контекст навигации
        /// </summary>
        private INavigationContext _navigationContext;

        /// <summary>
        /// Элемент, к которому привязан навигатор (обычно TabItem)
        /// </summary>
        private readonly DependencyObject _dependencyObject;

        /// <summary>
        /// Идентификатор 
        /// </summary>
        private string _anchorName;

        /// <summary>
        /// Создает экземпляр навигатора
        /// </summary>
        /// <param name="dependencyObject">Зависимость, с которой устанавливается навигатор</param>
        public AnchorNavigator(DependencyObject dependencyObject)
        {
            // The element is stored as a plain DependencyObject; the handler selects a tab only
            // when it is a TabItem.
            _dependencyObject = dependencyObject;
        }


        /// <summary>
        /// Обработчик события навигации по адресу
        /// </summary>
        /// <param name="anchorName">Имя адреса навигации</param>
        private void AnchorNavigationEventAction(string anchorName)
        {
            var tabItem = _dependencyObject as TabItem;
            if (tabItem != null)
            {
                var tabControl = tabItem.Parent as TabControl;
                if (tabControl != null)
                {
                    var tabIndex = tabControl.Items.IndexOf(_dependencyObject);
                    
                    // The tab is selected through the TabControl's view model, so nothing changes
                    // unless its DataContext implements IHasSelectedTab.
                    var hasTabControlCondext = tabControl.DataContext as IHasSelectedTab;
                    if (hasTabControlCondext != null)
                    {
                        hasTabControlCondext.SelectedTab = tabIndex;
                    }
                }
            }

            // The pending anchor is cleared in every case, so a request is acted on once and later
            // Initialize calls do not reselect this tab.
            _navigationContext.AnchorToNavigate = null;
        }


        /// <summary>
        /// Инициализация навигатора, вызывается при установке контекста встигации
        /// </summary>
        /// <param name="newNavigationContext">Новый контекст встигации</param>
        public void Initialize(INavigationContext newNavigationContext)
        {
            // Without an anchor there is nothing to listen for; the context is kept for when the
            // anchor is set.
            if (string.IsNullOrEmpty(_anchorName))
            {
                _navigationContext = newNavigationContext;
                return;
            }

            // Unsubscribe from the old context first, so a navigator never listens on two
            // aggregators or twice on one.
            _navigationContext?.EventAggregator.GetEvent<AnchorNavigationEvent>().Unsubscribe(AnchorNavigationEventAction);

            if (newNavigationContext != null)
            {
                // The handler runs on the UI thread because it touches controls. With
                // keepSubscriberReferenceAlive false, the event holds this navigator only weakly.
                newNavigationContext.EventAggregator.GetEvent<AnchorNavigationEvent>().Subscribe(AnchorNavigationEventAction, ThreadOption.UIThread, false, s => s == _anchorName);
            }

            _navigationContext = newNavigationContext;
            // A request published before this navigator got the context is still pending in
            // AnchorToNavigate, so it is applied now.
            if (_navigationContext != null && _navigationContext.AnchorToNavigate == _anchorName)
            {
                AnchorNavigationEventAction(_navigationContext.AnchorToNavigate);
            }
        }

        /// <summary>
        /// Инициализация навигатора, вызывается при установке имени адриса навигации
        /// </summary>
        /// <param name="newAnchorName">Новое имя адреса навигации</param>
        public void Initialize(string newAnchorName)
        {
            _anchorName = newAnchorName;
            if (_navigationContext != null)
            {
                Initialize(_navigationContext);
            }
        }
    }
}
