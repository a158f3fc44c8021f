/*
 * Caches values per key, creating each value with the generator on the first request through a
 * concurrent dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace Quest.Shared.Memorizing
{
	/// <summary>
	/// Кэш значений, создаваемых по ключу при первом обращении
	/// </summary>
	public sealed class ObjectCache<TKey, TValue>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ConcurrentDictionary<TKey, TValue> m_values;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func<TKey, TValue> m_generator;

		public ObjectCache(Func<TKey, TValue> generator)
		{
			if (ReferenceEquals(generator, null))
				throw new ArgumentNullException("generator");
			m_generator = generator;
			m_values = new ConcurrentDictionary<TKey, TValue>();
		}

		public TValue GetValue(TKey key)
		{
			// When several threads ask at once, the generator may run more than once for a key,
			// but only one result is stored and returned to all callers.
			return m_values.GetOrAdd(key, m_generator);
		}

		public Boolean TryGetValue(TKey key, out TValue value)
		{
			return m_values.TryGetValue(key, out value);
		}
	}
}
