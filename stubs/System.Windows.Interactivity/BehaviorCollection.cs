// Stand-in for System.Windows.Interactivity (Interaction.Behaviors): only what this library and its programs call; see README.md.
namespace System.Windows.Interactivity
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// The behaviours of one object: a behaviour added is attached to it, one removed is detached.
    /// </summary>
    public sealed class BehaviorCollection : Freezable, IList
    {
        private readonly List<Behavior> _items = new List<Behavior>();
        private readonly DependencyObject _owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            _owner = owner;
        }

        public int Count => _items.Count;

        bool IList.IsFixedSize => false;

        bool IList.IsReadOnly => false;

        bool ICollection.IsSynchronized => false;

        object ICollection.SyncRoot => _items;

        public Behavior this[int index]
        {
            get { return _items[index]; }
            set
            {
                RemoveAt(index);
                Insert(index, value);
            }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (Behavior)value; }
        }

        public void Add(Behavior behavior)
        {
            Insert(_items.Count, behavior);
        }

        public void Insert(int index, Behavior behavior)
        {
            if (behavior == null)
            {
                throw new ArgumentNullException(nameof(behavior));
            }
            _items.Insert(index, behavior);
            ProvideContext(null, behavior);
            behavior.Attach(_owner);
        }

        public bool Remove(Behavior behavior)
        {
            var index = _items.IndexOf(behavior);
            if (index >= 0)
            {
                RemoveAt(index);
            }
            return index >= 0;
        }

        public void RemoveAt(int index)
        {
            var behavior = _items[index];
            behavior.Detach();
            _items.RemoveAt(index);
            ProvideContext(behavior, null);
        }

        public void Clear()
        {
            while (_items.Count > 0)
            {
                RemoveAt(_items.Count - 1);
            }
        }

        public bool Contains(Behavior behavior) => _items.Contains(behavior);

        public int IndexOf(Behavior behavior) => _items.IndexOf(behavior);

        public IEnumerator GetEnumerator() => _items.GetEnumerator();

        int IList.Add(object value)
        {
            Add((Behavior)value);
            return _items.Count - 1;
        }

        bool IList.Contains(object value) => _items.Contains(value as Behavior);

        int IList.IndexOf(object value) => _items.IndexOf(value as Behavior);

        void IList.Insert(int index, object value) => Insert(index, (Behavior)value);

        void IList.Remove(object value) => Remove(value as Behavior);

        void ICollection.CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);

        /// <summary>
        /// Makes this collection (and so its owner) the inheritance context of a behaviour added, so
        /// its bindings find the owner's DataContext. Mono's WindowsBase does not implement this;
        /// there it is skipped, as nothing binds there.
        /// </summary>
        private void ProvideContext(DependencyObject oldValue, DependencyObject newValue)
        {
            try
            {
                OnFreezablePropertyChanged(oldValue, newValue);
            }
            catch (NotImplementedException)
            {
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection(null);
        }
    }
}
