namespace Jalbebex.Common.WPF.Help
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using global::Common.Logging;

    using Jalbebex.Common.Infrastructure.Configuration;

    /// <summary>
    /// Provides help capabilities
    /// </summary>
    public class HelpProvider
    {
        /// <summary>
        /// Неймспейс конфигурации помощи
        /// </summary>
        private static HelpConfiguration _configuration;

        /// <summary>
        /// Инициализирует помощь
        /// </summary>
        /// <param name="configurator">Конфигуратор помощи</param>
        public static void Initialize(Action<HelpConfiguration> configurator = null)
        {
            // Each call starts from a fresh HelpConfiguration before the configurator adjusts it.
            _configuration = new HelpConfiguration();

            if (configurator != null)
            {
                configurator(_configuration);
            }

            // A class binding on FrameworkElement handles the Help command (F1) raised from any
            // element.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(ApplicationCommands.Help, Executed));
        }

        /// <summary>
        /// Handles the Executed event of the Help command.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        private static void Executed(object sender, ExecutedRoutedEventArgs args)
        {
            var path = new List<string>();
            var currentTreeElement = args.OriginalSource as DependencyObject;

            string lastDataContextName = null;
            while (currentTreeElement != null)
            {
                var element = currentTreeElement as FrameworkElement;
                if (element != null && element.DataContext != null)
                {
                    var name = element.DataContext.GetType().Name;
                    // Generic type names carry an arity suffix: "ListViewModel`1" becomes
                    // "ListViewModel".
                    var parameterStartIndex = name.IndexOf('`');
                    if (parameterStartIndex > 0)
                    {
                        name = name.Remove(parameterStartIndex);
                    }

                    // Descendants inherit the DataContext, so consecutive repeats are collapsed.
                    // The same name further up the tree, when not adjacent, is kept.
                    if (!Equals(name, lastDataContextName))
                    {
                        path.Add(name);
                        if (element.DataContext != null)
                        {
                            lastDataContextName = name;
                        }
                    }
                }

                // The walk goes up the visual tree, so the path is built innermost first. A content
                // element, such as a Hyperlink in text, has no visual parent and goes up its
                // logical tree.
                currentTreeElement = currentTreeElement is Visual || currentTreeElement is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(currentTreeElement)
                    : LogicalTreeHelper.GetParent(currentTreeElement);
            }

            // The last entry is the outermost context, and it is dropped before the list is
            // reversed.
            if (_configuration.IgnoreRootContext && path.Any())
            {
                path.RemoveAt(path.Count - 1);
            }

            // This puts the root first: [Item, List, Shell], with the root dropped, becomes [List,
            // Item].
            path.Reverse();

            Log.Info("Нажата F1, стек объектов:\n\t" + string.Join(";\n\t", path));

            NavigateToHelpPage(path);
        }

        /// <summary>
        /// Navigates to help page.
        /// </summary>
        /// <param name="path">Узлы страницы помощи</param>
        private static void NavigateToHelpPage(List<string> path)
        {
            var helpFileLink = GetHelpPageLink(path);
            if (helpFileLink != null)
            {
                // Starting a process from a URL opens it through the shell in the default browser.
                Process.Start(new ProcessStartInfo(_configuration.FormatUrl(helpFileLink)));
            }
            else if(!string.IsNullOrEmpty(_configuration.RootUrl))
            {
                // This is reached only when RootUrl is set; without it, an unmatched F1 opens
                // nothing.
                Log.Warn("Страница помощи не найдена, открывается корневая страница");
                OpenHelp();
            }
        }

        /// <summary>
        /// Gets the help page link.
        /// </summary>
        /// <param name="path">Путь до документации</param>
        /// <returns>Путь до документации</returns>
        private static string GetHelpPageLink(List<string> path)
        {
            if (path.Any())
            {
                // Lookup order for [List, Item]: Help:Links:List:Item:Url, then
                // Help:Links:Item:Url, then shorter prefixes such as Help:Links:List:Url. An empty
                // setting counts as missing.
                var key = string.Join(":", path);
                var link = ConfigurationManager.Get<string>("Help:Links:" + key + ":Url", null);
                if (!string.IsNullOrEmpty(link))
                {
                    return link;
                }

                var lastKeyLink = ConfigurationManager.Get<string>("Help:Links:" + path.Last() + ":Url", null);
                if (!string.IsNullOrEmpty(lastKeyLink))
                {
                    return lastKeyLink;
                }

                while (path.Any())
                {
                    key = string.Join(":", path);
                    link = ConfigurationManager.Get<string>("Help:Links:" + key + ":Url", null);
                    if (!string.IsNullOrEmpty(link))
                    {
                        return link;
                    }

                    // This shortens the caller's list in place.
                    path.RemoveAt(path.Count - 1);
                }
            }

            // An empty path yields null.
            return null;
        }

        /// <summary>
        /// Opens help.
        /// </summary>
        public static void OpenHelp()
        {
            // Opens UnresolvedUrl, passed through FormatUrl like any other link.
            Process.Start(new ProcessStartInfo(_configuration.FormatUrl(_configuration.UnresolvedUrl)));
        }

        /// <summary>
        /// The log
        /// </summary>
        protected static readonly ILog Log = LogManager.GetLogger<HelpProvider>();
    }
}
