// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls.Navigation): only the members this library calls; see README.md.
namespace Telerik.Windows.Controls.Navigation
{
    /// <summary>
    /// The library imports this namespace but uses nothing in it; this type makes it exist.
    /// </summary>
    public static class NavigationNamespace
    {
    }
}
