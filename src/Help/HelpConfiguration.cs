namespace Jalbebex.Common.WPF.Help
{
    using Jalbebex.Common.Infrastructure.Configuration;

    /// <summary>
    /// Класс конфигурации по умолчанию
    /// </summary>
    public class HelpConfiguration
    {
        /// <summary>
        /// Возвращает URL корневой страницы файла помощи
        /// </summary>
        public string RootUrl => ConfigurationManager.Get<string>("Help:RootUrl", null);

        /// <summary>
        /// Возвращает или устанавливает значение, указывающее, нужно ли игнорировать корневой контекст
        /// </summary>
        public bool IgnoreRootContext { get; set; } = true;

        /// <summary>
        /// Возвращает URL страницы помощи, которая открывается в случае отсутствия документации для контекста F1
        /// </summary>
        public string UnresolvedUrl => ConfigurationManager.Get<string>("Help:UnresolvedUrl", null);

        /// <summary>
        /// Google Analytics filter  string - так можно отслеживать конкретные приложения в google analytics real time
        /// </summary>
        public string UtmSource => ConfigurationManager.Get<string>("Help:GoogleAnalytics:UtmSource", null);

        /// <summary>
        /// Formats URL
        /// </summary>
        /// <param name="url">Url</param>
        /// <returns>Formatted url</returns>
        public string FormatUrl(string url)
        {
            // Settings are read from configuration on each call. With RootUrl "docs/" and url
            // "/a/b" the result is "docs/a/b"; a null url gives the root, "docs/".
            if (!string.IsNullOrEmpty(RootUrl))
            {
                url = RootUrl.TrimEnd('/') + "/" + url?.TrimStart('/');
            }

            if (!string.IsNullOrEmpty(UtmSource))
            {
                // The separator is & when a query already exists, so "p?x=1" becomes
                // "p?x=1&utm_source=S".
                url = url + (url.Contains("?") ? "&" : "?") + "utm_source=" + UtmSource;
            }

            // With neither setting present, the url is returned unchanged.
            return url;
        }
    }
}
