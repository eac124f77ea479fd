// Stand-in for System.Windows.Interactivity (Behavior): only what this library and its programs call; see README.md.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// Adds behaviour to the object it is attached to. A Freezable, so that bindings on a
    /// behaviour's properties find the DataContext of the element whose
    /// <see cref="Interaction"/>.Behaviors holds it.
    /// </summary>
    public abstract class Behavior : Freezable
    {
        /// <summary>
        /// The object attached to, or null.
        /// </summary>
        protected DependencyObject AssociatedObject { get; private set; }

        internal abstract Type AssociatedType { get; }

        /// <summary>
        /// Attaches to <paramref name="dependencyObject"/> and calls OnAttached; a behaviour is
        /// attached to one object at a time.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, AssociatedObject))
            {
                return;
            }
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The behaviour is already attached to another object.");
            }
            if (!AssociatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"The behaviour attaches only to {AssociatedType}.");
            }
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        /// <summary>
        /// Calls OnDetaching (while AssociatedObject is still set) and then detaches.
        /// </summary>
        public void Detach()
        {
            if (AssociatedObject != null)
            {
                OnDetaching();
                AssociatedObject = null;
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// A behaviour for objects of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;

        internal override Type AssociatedType => typeof(T);
    }
}
