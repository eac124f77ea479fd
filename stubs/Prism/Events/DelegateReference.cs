// Stand-in for Prism (Prism.Events): only what this library and its programs call; see README.md.
namespace Prism.Events
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Holds a delegate strongly, or holds its target weakly (with the method) so the reference does
    /// not keep the target alive. A delegate to a static method is always held strongly.
    /// </summary>
    internal sealed class DelegateReference
    {
        private readonly Delegate _delegate;
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate target, bool keepReferenceAlive)
        {
            if (keepReferenceAlive || target.Target == null)
            {
                _delegate = target;
            }
            else
            {
                _target = new WeakReference(target.Target);
                _method = target.Method;
                _delegateType = target.GetType();
            }
        }

        public bool IsAlive => _delegate != null || _target.IsAlive;

        /// <summary>
        /// The delegate, or null once its target was collected.
        /// </summary>
        public Delegate Delegate
        {
            get
            {
                if (_delegate != null)
                {
                    return _delegate;
                }
                var target = _target.Target;
                return target == null ? null : _method.CreateDelegate(_delegateType, target);
            }
        }

        public bool Matches(Delegate other)
        {
            if (_delegate != null)
            {
                return _delegate.Equals(other);
            }
            return ReferenceEquals(_target.Target, other.Target) && _method.Equals(other.Method);
        }
    }
}
