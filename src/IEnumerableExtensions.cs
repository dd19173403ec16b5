/*
 * Yields a list's items lazily from last index to first, without copying the list; an empty list
 * yields nothing.
 */
using System.Collections;
using System.Collections.Generic;

public static class IEnumerableExtensions
{
	public static IEnumerable<T> FastReverse<T>(this IList<T> items)
	{
		for (var i = items.Count - 1; i >= 0; i--)
			yield return items[i];
	}
}
