namespace Jalbebex.Common.WPF.Behaviours
{
    using System.Windows;
    using System.Windows.Interactivity;

    /// <summary>
    /// Calls OnLoaded when the element loads (at once if it already has) and CleanUp when it
    /// unloads or the behaviour is detached.
    /// </summary>
    public abstract class LoadUnloadBehavior<T> : Behavior<T> where T : FrameworkElement
    {
        protected abstract void OnLoaded();

        protected abstract void CleanUp();

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
            if (AssociatedObject.IsLoaded)
                OnLoaded();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            CleanUp();
            base.OnDetaching();
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            OnLoaded();
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            CleanUp();
        }
    }
}
