using System;
using System.Collections.Generic;
using System.Linq;

namespace WebServiceDesigner
{
	/// <summary>
	/// Name checks and ordering for the designer's collections.
	/// </summary>
	internal static class EnumerableExtensions
	{
		/// <summary>
		/// Whether two items share a key, e.g. two operations with the same name.
		/// </summary>
		public static bool DuplicatesFound<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
		{
			return items.GroupBy(keySelector).Any(g => g.Count() > 1);
		}

		/// <summary>
		/// Whether no item has the given name.
		/// </summary>
		public static bool IsUnique<T>(this IEnumerable<T> items, string name, Func<T, string> nameSelector)
		{
			return !items.Any(i => nameSelector(i) == name);
		}

		/// <summary>
		/// The items as a new list, ordered by the key.
		/// </summary>
		public static List<T> Sort<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
		{
			return items.OrderBy(keySelector).ToList();
		}
	}
}
