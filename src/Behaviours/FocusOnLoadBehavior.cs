/*
 * Moves keyboard focus to the associated element when the LoadUnloadBehavior base reports it
 * loaded. Clean-up has nothing to undo.
 */
namespace Jalbebex.Common.WPF.Behaviours
{
    using System.Windows;
    using System.Windows.Interactivity;

    public class FocusOnLoadBehavior : LoadUnloadBehavior<FrameworkElement>
    {
        protected override void OnLoaded()
        {
            this.AssociatedObject.Focus();
        }

        protected override void CleanUp()
        {
        }
    }
}
