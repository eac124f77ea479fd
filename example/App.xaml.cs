using System.Windows;
using CommonServiceLocator;
using Jalbebex.Common.WPF.Help;
using Jalbebex.Common.WPF.TelerikExtensions;

namespace Jalbebex.Common.WPF.Example
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // F1 opens the help page configured in App.config for the focused view model.
            HelpProvider.Initialize(c => c.IgnoreRootContext = false);

            // The grid behaviours take their settings storage from the service locator.
            var locator = new ExampleServiceLocator();
            locator.Register<IRadGridViewSettingsStorage>(new InMemoryGridSettingsStorage());
            ServiceLocator.SetLocatorProvider(() => locator);
        }
    }
}
