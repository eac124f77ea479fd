using System.Resources;

namespace Jalbebex.SimpleLocalizer
{
    /// <summary>
    /// Looks texts up by key in the library's string resources (SimpleLocalizer/Strings.resx).
    /// </summary>
    public static class Localizer
    {
        private static readonly ResourceManager Resources =
            new ResourceManager("Jalbebex.Common.WPF.SimpleLocalizer.Strings", typeof(Localizer).Assembly);

        /// <summary>
        /// The localized text of the key, or the key itself when there is none.
        /// </summary>
        public static string Loc(this string key)
        {
            return Resources.GetString(key) ?? key;
        }
    }
}
