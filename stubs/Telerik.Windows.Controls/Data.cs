// Stand-in for Telerik UI for WPF (Telerik.Windows.Data): only the members this library calls; see README.md.
using System.Collections.Specialized;
using System.Windows.Controls;

namespace Telerik.Windows.Data
{
    /// <summary>
    /// Every member is offered by the grid's filter menu, in this order.
    /// </summary>
    public enum FilterOperator
    {
        IsEqualTo,
        IsNotEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsGreaterThanOrEqualTo,
        IsGreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain,
        IsContainedIn
    }

    public class OperatorValueFilterDescriptorBase
    {
        /// <summary>
        /// The Value of a filter that has none, so it filters nothing.
        /// </summary>
        public static readonly object UnsetValue = new object();

        public FilterOperator Operator { get; set; }

        public object Value { get; set; } = UnsetValue;

        public bool IsCaseSensitive { get; set; }
    }

    public interface IGroupDescriptor
    {
    }

    public class GroupDescriptor : IGroupDescriptor
    {
        public string Member { get; set; }

        public object DisplayContent { get; set; }
    }

    /// <summary>
    /// A grid's items, as its items view holds them (sorted and filtered).
    /// </summary>
    public class DataItemCollection
    {
        private readonly ItemCollection _items;

        internal DataItemCollection(ItemCollection items)
        {
            _items = items;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { ((INotifyCollectionChanged)_items).CollectionChanged += value; }
            remove { ((INotifyCollectionChanged)_items).CollectionChanged -= value; }
        }

        public int IndexOf(object item)
        {
            return _items.IndexOf(item);
        }
    }
}
