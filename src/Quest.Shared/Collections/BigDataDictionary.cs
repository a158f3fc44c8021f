/*
 * A Dictionary subclass whose only constructor requires a key comparer.
 */
using System.Collections.Generic;

namespace Quest.Shared.Collections
{
	public sealed class BigDataDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		public BigDataDictionary(IEqualityComparer<TKey> comparer)
			: base(comparer)
		{
		}
	}
}
