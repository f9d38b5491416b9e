/*
 * Groups a sequence by a caller-chosen key, either to detect repeated keys or to keep one element
 * per key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GreatPlayer.Views
{
	public static class EnumerableExtension
	{
		public static bool HasDuplicate<T, Tkey>(this IEnumerable<T> source, Func<T, Tkey> keySelector)
		{
			// Skip(1).Any() is true only for groups holding two or more elements.
			return source.GroupBy<T, Tkey>(keySelector).Any(s => s.Skip(1).Any());
		}

		public static IEnumerable<T> DistinctByKey<T, Tkey>(this IEnumerable<T> source, Func<T, Tkey> keySelector)
		{
			// GroupBy keeps source order, so First() returns each key's earliest element.
			return from s in source.GroupBy<T, Tkey>(keySelector)
				select s.First<T>();
		}
	}
}
