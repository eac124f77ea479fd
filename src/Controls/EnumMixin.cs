/*
 * Turns an IEnumerator into a lazy IEnumerable. It consumes that enumerator, so only the first
 * enumeration yields items.
 */
using System.Collections;
using System.Collections.Generic;

namespace Jalbebex.Common.WPF.Controls
{
    static class EnumMixin
    {
        public static IEnumerable ToIEnumerable(this IEnumerator enumerator)
        {
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current;
            }
        }
    }
}
