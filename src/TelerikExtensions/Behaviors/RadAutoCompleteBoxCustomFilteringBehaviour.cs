using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{
    /// <summary>
    /// Falls back to listing every item when the search is empty or finds nothing, so the drop-down
    /// is never left empty.
    /// </summary>
    public class RadAutoCompleteBoxCustomFilteringBehaviour : FilteringBehavior
    {
        /// <summary>
        /// Zero or negative means no limit; a positive value caps the fallback list, e.g. 20 shows
        /// at most the first 20 unselected items.
        /// </summary>
        public int MaxRecordToPopulateInitially { get; set; }

        public override IEnumerable<object> FindMatchingItems(
            string searchText,
            IList items,
            IEnumerable<object> escapedItems,
            string textSearchPath,
            TextSearchMode textSearchMode)
        {
            // list of escaped items, which will be appended to list of results
            var escapedItemsList = escapedItems.ToList();
            // The escaped items are materialised first so the same list serves both the base
            // search and the exclusion filter below.
            var result = base
                .FindMatchingItems(
                    searchText,
                    items,
                    escapedItemsList,
                    textSearchPath,
                    textSearchMode)
                .ToList();
            // An empty search and a search with no match are treated alike and both return the
            // full list.
            if (string.IsNullOrEmpty(searchText) || !result.Any())
            {
                // the searchText is empty or the base implementation didn't find a match. Return all items as a result.
                // Some Linq magic happens here.
                // 1. take all items as an IEnumerable in case we didn't get it as such
                // 2. Filter all elements (Where), which are not in the escapedItemsList (the selection list)
                // 3. Return the result of the Where clause
                // 4. If MaxRecordsToPopulateInitialy > 0 then return.
                // ... maxRecord... items
                if (MaxRecordToPopulateInitially > 0)
                    return ((IEnumerable<object>)items)
                        .Where(x => !escapedItemsList.Contains(x))
                        .Take(MaxRecordToPopulateInitially);
                else
                    return ((IEnumerable<object>)items)
                        .Where(x => !escapedItemsList.Contains(x));
            }
            // Or return the standard search result
            return result;
        }
    }
}
