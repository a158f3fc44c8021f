/*
 * Shared empty sequence, the same instance as NullList's empty array.
 */
using System.Collections.Generic;

namespace Quest.Shared.Collections
{
	public static class NullEnumerable<T>
	{
		public static readonly IEnumerable<T> Instance = NullList<T>.Instance;
	}
}
