namespace Jalbebex.Common.WPF.Navigation
{
    using System.Windows;

    using Jalbebex.Common.Mvvm.ViewModels;

    /// <summary>
    /// Объявляет присоединенные свойства для навигации вложенных вкладок
    /// </summary>
    public class NavigationAttachedProperties
    {
        /// <summary>
        /// Объявляет присоединенное свойство для навигатора
        /// </summary>
        public static readonly DependencyProperty AnchorNavigator =
            DependencyProperty.RegisterAttached("AnchorNavigator", typeof(AnchorNavigator), typeof(NavigationAttachedProperties));

        /// <summary>
        /// Объявляет присоединенное свойство для идентификатора (имени) адреса навигации
        /// </summary>
        public static readonly DependencyProperty Anchor =
            DependencyProperty.RegisterAttached("Anchor", typeof(string), typeof(NavigationAttachedProperties), new PropertyMetadata(OnAnchorChanged));
        
        /// <summary>
        /// Объявляет свойство для контекста навигации. Чтобы работала навигация вложенных вкладок, в корневой элемент нужно установить
        /// это свойство.
        /// </summary>
        public static readonly DependencyProperty NavigationContext =
                DependencyProperty.RegisterAttached("NavigationContext", typeof(object), typeof(NavigationAttachedProperties),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits, OnNavigationContextChanged));


        /// <summary>
        /// Устанавливает присоединенное свойство <see cref="AnchorNavigator"/>
        /// </summary>
        /// <param name="dp">зависимость, для которой устанавливается свойство</param>
        /// <param name="value">Значение</param>
        public static void SetAnchorNavigator(DependencyObject dp, AnchorNavigator value)
        {
            dp.SetValue(AnchorNavigator, value);
        }

        /// <summary>
        /// Возвращает присоединенное свойство <see cref="AnchorNavigator"/>
        /// </summary>
        /// <param name="dp">Зависимость</param>
        /// <returns>Значение свойства <see cref="AnchorNavigator"/></returns>
        public static AnchorNavigator GetAnchorNavigator(DependencyObject dp)
        {
            return (AnchorNavigator)dp.GetValue(AnchorNavigator);
        }



        /// <summary>
        /// Обработчик изменения присоединенного свойства <see cref="Anchor"/>
        /// </summary>
        /// <param name="d">зависимость, для которой изменяется свойство</param>
        /// <param name="e">аргументы события изменения присоединенного свойства <see cref="Anchor"/></param>
        private static void OnAnchorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null or empty anchor is ignored, so clearing the anchor leaves any existing
            // navigator and its subscription as they are.
            if (string.IsNullOrEmpty(e.NewValue as string))
                return;

            // If the navigator already holds a context, setting the name makes it resubscribe
            // under the new anchor.
            GetOrCreateAnchorNavigator(d).Initialize((string)e.NewValue);
        }

        /// <summary>
        /// Устанавливает присоединенное свойство <see cref="Anchor"/>
        /// </summary>
        /// <param name="dp">зависимость, для которой устанавливается свойство</param>
        /// <param name="value">Идентификатор (имя) адреса в навигации</param>
        public static void SetAnchor(DependencyObject dp, string value)
        {
            dp.SetValue(Anchor, value);
        }

        /// <summary>
        /// Возвращает присоединенное свойство <see cref="Anchor"/>
        /// </summary>
        /// <param name="dp">Зависимость</param>
        /// <returns>Значение свойства <see cref="Anchor"/></returns>
        public static string GetAnchor(DependencyObject dp)
        {
            return (string)dp.GetValue(Anchor);
        }

        /// <summary>
        /// Устанавливает присоединенное свойство <see cref="NavigationContext"/>
        /// </summary>
        /// <param name="dp">зависимость, для которой устанавливается свойство</param>
        /// <param name="value">Контекст встигации</param>
        public static void SetNavigationContext(UIElement dp, object value)
        {
            // Set this on the root element. Inherits carries the value to all descendants and
            // raises the change callback on each of them.
            dp.SetValue(NavigationContext, value);
        }

        /// <summary>
        /// Возвращает присоединенное свойство <see cref="NavigationContext"/>
        /// </summary>
        /// <param name="dp">Зависимость</param>
        /// <returns>Значение свойства <see cref="NavigationContext"/></returns>
        public static object GetNavigationContext(UIElement dp)
        {
            return dp.GetValue(NavigationContext);
        }

        /// <summary>
        /// Обработчик изменения присоединенного свойста <see cref="NavigationContext"/>
        /// </summary>
        /// <param name="d">Зависимость</param>
        /// <param name="e">Аргументы события изменения свойства <see cref="NavigationContext"/></param>
        private static void OnNavigationContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Every descendant inherits the context, so only elements that carry an anchor get a
            // navigator, not every element in the tree.
            if (!string.IsNullOrEmpty(GetAnchor(d)))
            {
                // Any value that is not an INavigationContext passes null, which unsubscribes the
                // navigator from its previous context.
                GetOrCreateAnchorNavigator(d).Initialize(e.NewValue as INavigationContext);
            }
        }


        /// <summary>
        /// Возвращает навигатор для зависимости. Если навигатор не был установлен, то устанавлиеввает новый.
        /// </summary>
        /// <param name="d">Зависимость</param>
        /// <returns>Навигатор</returns>
        private static AnchorNavigator GetOrCreateAnchorNavigator(DependencyObject d)
        {
            // There is one navigator per element. It is looked up first so that repeated anchor or
            // context changes reuse the same instance.
            var navigator = GetAnchorNavigator(d);
            if (navigator == null)
            {
                navigator = new AnchorNavigator(d);
                // A context inherited before the anchor was set is handed over too.
                navigator.Initialize(d.GetValue(NavigationContext) as INavigationContext);
                // Storing the navigator on the element is what keeps it alive, since the event
                // subscription refers to it only weakly.
                SetAnchorNavigator(d, navigator);
            }
            return navigator;
        }

    }
}
