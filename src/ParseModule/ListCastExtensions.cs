using System.Collections.Generic;
using System.Linq;

namespace ParseModule
{
	/// <summary>
	/// Converts nested lists between the local List shapes and the IList shapes the server
	/// classes hold, element by element.
	/// </summary>
	public static class ListCastExtensions
	{
		public static IList<IList<T>> CastNestedLists<T>(this List<List<T>> lists)
		{
			return lists.Select(l => (IList<T>)new List<T>(l)).ToList();
		}

		public static IList<IList<IList<T>>> CastNestedLists<T>(this List<List<List<T>>> lists)
		{
			return lists.Select(l => l.CastNestedLists()).ToList();
		}

		public static List<List<T>> CastNestedILists<T>(this IList<IList<T>> lists)
		{
			return lists.Select(l => new List<T>(l)).ToList();
		}

		public static List<List<List<T>>> CastNestedILists<T>(this IList<IList<IList<T>>> lists)
		{
			return lists.Select(l => l.CastNestedILists()).ToList();
		}

		public static List<List<List<List<T>>>> CastNestedILists<T>(this IList<IList<IList<IList<T>>>> lists)
		{
			return lists.Select(l => l.CastNestedILists()).ToList();
		}
	}
}
