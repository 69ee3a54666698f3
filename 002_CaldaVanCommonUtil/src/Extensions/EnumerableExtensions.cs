using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVan.CommonUtil.Extensions
{
	public static class EnumerableExtensions
	{
		/// <summary>
		/// Null stays null; an array is returned as it is.
		/// </summary>
		public static T[] ToArrayOrNull<T>(this IEnumerable<T> source)
		{
			if (source == null) return null;
			return source as T[] ?? source.ToArray();
		}

		/// <summary>
		/// Null stays null; each row becomes an array.
		/// </summary>
		public static T[][] ToArrayOfArraysOrNull<T>(this IEnumerable<IEnumerable<T>> source)
		{
			if (source == null) return null;
			return source.Select(row => row.ToArrayOrNull()).ToArray();
		}

		/// <summary>
		/// Pairs the items of both sequences in order; the sequences must be of the same length.
		/// </summary>
		public static IEnumerable<KeyValuePair<T1, T2>> EnumerateWith<T1, T2>(this IEnumerable<T1> first, IEnumerable<T2> second)
		{
			if (first == null) throw new ArgumentNullException("first");
			if (second == null) throw new ArgumentNullException("second");
			using (IEnumerator<T1> e1 = first.GetEnumerator())
			using (IEnumerator<T2> e2 = second.GetEnumerator())
			{
				while (true)
				{
					bool more1 = e1.MoveNext();
					if (more1 != e2.MoveNext()) throw new ArgumentException("The sequences differ in length.");
					if (!more1) yield break;
					yield return new KeyValuePair<T1, T2>(e1.Current, e2.Current);
				}
			}
		}
	}
}
