/*
 * Shared empty array; it is fixed-size, so Add on it throws NotSupportedException.
 */
using System.Collections.Generic;

namespace Quest.Shared.Collections
{
	public static class NullList<T>
	{
		public static readonly IList<T> Instance = new T[0];
	}
}
