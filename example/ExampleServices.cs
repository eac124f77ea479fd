/*
 * Supplies the example program's services and sample data: a dictionary-backed service locator
 * that App fills with an in-memory grid settings storage, a tree of fruit items linked to their
 * parents as they are constructed, and a hot key that runs an action on Ctrl plus its key. App
 * fills the locator before installing it as the provider, and GridViewEx later reads the storage
 * back through it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CommonServiceLocator;
using Jalbebex.Common.Infrastructure;
using Jalbebex.Common.Infrastructure.HotKeys;
using Jalbebex.Common.Mvvm.ViewModels;
using Jalbebex.Common.WPF.TelerikExtensions;

namespace Jalbebex.Common.WPF.Example
{
    /// <summary>
    /// A service locator over a dictionary of registered instances.
    /// </summary>
    public class ExampleServiceLocator : ServiceLocatorImplBase
    {
        /// <summary>
        /// Keyed by the type argument given to Register, not the instance's runtime type: App
        /// registers the storage as IRadGridViewSettingsStorage, so asking for
        /// InMemoryGridSettingsStorage finds nothing.
        /// </summary>
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public void Register<T>(T service)
        {
            // A second registration for the same type replaces the first.
            _services[typeof(T)] = service;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            // The key is ignored, and an unregistered type yields null.
            return _services.TryGetValue(serviceType, out var service) ? service : null;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            if (_services.TryGetValue(serviceType, out var service))
                yield return service;
        }
    }

    /// <summary>
    /// Grid settings kept for the life of the program.
    /// </summary>
    public class InMemoryGridSettingsStorage : IRadGridViewSettingsStorage
    {
        /// <summary>
        /// Both dictionaries start as null; GridViewEx creates the visibility one the first time it
        /// saves.
        /// </summary>
        public SerializableDictionary<string, SerializableDictionary<string, int>> ColumnOrderStorage { get; set; }

        public SerializableDictionary<string, SerializableDictionary<string, bool>> ColumnVisibilityStorage { get; set; }
    }

    /// <summary>
    /// A fruit of the tree that the drop-down and the grid show.
    /// </summary>
    public class Fruit : ITreeNode
    {
        private readonly List<object> _children = new List<object>();

        public Fruit(string name, Fruit parent = null)
        {
            Name = name;
            ParentNode = parent;
            // A child is added to its parent only here, so children keep the order in which they
            // were constructed.
            parent?._children.Add(this);
        }

        public IEnumerable<object> ChildNodes => _children;

        public string Name { get; }

        public ITreeNode ParentNode { get; }
    }

    /// <summary>
    /// A global hot key: Ctrl+N runs the action.
    /// </summary>
    public class ActionHotKey : IHasHotKey
    {
        public ActionHotKey(Key key, Action action)
        {
            HotKey = key;
            HotKeyAction = action;
        }

        public bool IsGlobalHotKey => true;

        public Key HotKey { get; }

        public IEnumerable<ModifierKeys> HotKeyModifierKeys => new[] { ModifierKeys.Control };

        public Action HotKeyAction { get; }
    }
}
