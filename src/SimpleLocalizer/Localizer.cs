using System.Resources;

namespace Jalbebex.SimpleLocalizer
{
    /// <summary>
    /// Looks texts up by key in the library's string resources (SimpleLocalizer/Strings.resx).
    /// </summary>
    public static class Localizer
    {
        /// <summary>
        /// Read as a ResourceSet rather than through a ResourceManager, which reads the assembly's
        /// attributes and so needs WPF's assembly loaded (ThemeInfo) even where WPF does not run.
        /// </summary>
        private static readonly ResourceSet Resources = new ResourceSet(
            typeof(Localizer).Assembly.GetManifestResourceStream("Jalbebex.Common.WPF.SimpleLocalizer.Strings.resources"));

        /// <summary>
        /// The text of the key, or the key itself when there is none.
        /// </summary>
        public static string Loc(this string key)
        {
            return Resources.GetString(key) ?? key;
        }
    }
}
