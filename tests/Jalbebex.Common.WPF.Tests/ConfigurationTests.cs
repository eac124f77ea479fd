/*
 * Checks three helpers: HelpConfiguration.FormatUrl joining a relative path onto the help root and
 * appending utm_source, ConfigurationManager.Get falling back to a caller's default, and Loc
 * looking up a known key or returning an unknown one as it is.
 */
using Jalbebex.Common.Infrastructure.Configuration;
using Jalbebex.Common.WPF.Help;
using Jalbebex.SimpleLocalizer;
using Xunit;

namespace Jalbebex.Common.WPF.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void FormatUrlAddsRootAndUtmSource()
        {
            var configuration = new HelpConfiguration();

            // A leading slash is dropped before the path joins the root, and a query already
            // present takes utm_source after &, so "p?x=1" ends in "p?x=1&utm_source=tests".
            Assert.Equal("http://localhost/help/a/b?utm_source=tests", configuration.FormatUrl("/a/b"));
            Assert.Equal("http://localhost/help/p?x=1&utm_source=tests", configuration.FormatUrl("p?x=1"));
            // No Help:UnresolvedUrl is set here, so F1 with no matching link opens the root.
            Assert.Equal("http://localhost/help/?utm_source=tests", configuration.FormatUrl(configuration.UnresolvedUrl));
        }

        [Fact]
        public void AbsentKeyGivesTheDefault()
        {
            // No configuration source holds Help:Absent, so the default 7 comes back.
            Assert.Equal(7, ConfigurationManager.Get("Help:Absent", 7));
        }

        [Fact]
        public void LocFindsKnownKeysAndReturnsUnknownOnes()
        {
            // The test expects RecordsCount to localize to a format with one {0} placeholder,
            // giving "Records: 5".
            Assert.Equal("Records: 5", string.Format("RecordsCount".Loc(), 5));
            Assert.Equal("No such key", "No such key".Loc());
        }
    }
}
