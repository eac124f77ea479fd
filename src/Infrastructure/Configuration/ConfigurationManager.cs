using System.ComponentModel;

namespace Jalbebex.Common.Infrastructure.Configuration
{
    /// <summary>
    /// Typed access to the application's appSettings.
    /// </summary>
    public static class ConfigurationManager
    {
        /// <summary>
        /// The value of the key converted to T, or defaultValue when the key is absent.
        /// </summary>
        public static T Get<T>(string key, T defaultValue)
        {
            var value = System.Configuration.ConfigurationManager.AppSettings[key];
            if (value == null)
                return defaultValue;
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
        }
    }
}
