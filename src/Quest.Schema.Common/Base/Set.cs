/*
 * Holds the concrete objects produced for divisors in insertion order, plus a lookup by the number
 * inside each object's index. Objects enter only through Add, which is internal to this assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Shared.Dictionary;

namespace Quest.Schema.Common.Base
{
	/// <summary>
	/// Набор конкретных объектов, созданных для делителей
	/// </summary>
	public abstract class Set<TIndex, TConcreteObject>
		where TIndex : NamedIndex<Int32>
		where TConcreteObject : ConcreteObjectBase<TIndex>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<TConcreteObject> m_objects = new List<TConcreteObject>();
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<Int32, TConcreteObject> m_byIndex = new Dictionary<Int32, TConcreteObject>();

		public IList<TConcreteObject> Objects
		{
			[DebuggerStepThrough]
			get { return m_objects; }
		}

		/// <summary>
		/// Возвращает объект по номеру его индекса или null
		/// </summary>
		public TConcreteObject GetObject(Int32 index)
		{
			TConcreteObject result;
			// A missing number leaves result at its default, null for this class type, so
			// GetObject returns null instead of throwing.
			m_byIndex.TryGetValue(index, out result);
			return result;
		}

		internal void Add(TConcreteObject obj)
		{
			m_objects.Add(obj);
			// A second object with the same index number makes Dictionary.Add throw.
			m_byIndex.Add(obj.Index.Index, obj);
		}
	}
}
