/*
 * Collects object declarations keyed by index and turns them into a set for given divisors.
 * GetCommonObject creates each declaration on first request and records that order; GetSet walks
 * declarations in that order, keeps those whose condition holds for every divisor, generates their
 * concrete objects, and lets subclasses hook in before and after through PrepareGenerateSet and
 * FinalizeGenerateSet, which get only the first divisor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Shared.Dictionary;

namespace Quest.Schema.Common.Base
{
	/// <summary>
	/// Объявления объектов по индексам; по ним создается набор для делителей
	/// </summary>
	public abstract class SetGeneratorBase<TDvsr, TSet, TIndex, TCommonObject, TConcreteObject, TContext>
		where TSet : Set<TIndex, TConcreteObject>, new()
		where TIndex : NamedIndex<Int32>
		where TCommonObject : CommonObjectBase<TDvsr, TIndex, TConcreteObject, TContext>, new()
		where TConcreteObject : ConcreteObjectBase<TIndex>, new()
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<TIndex, TCommonObject> m_commonObjects;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<TCommonObject> m_order;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TContext m_context;

		protected SetGeneratorBase(Int32 capacity, TContext context)
		{
			m_commonObjects = new Dictionary<TIndex, TCommonObject>(capacity);
			// m_order keeps creation order, which the dictionary does not promise, so sets come
			// out in declaration order.
			m_order = new List<TCommonObject>(capacity);
			m_context = context;
		}

		protected SetGeneratorBase(TContext context)
			: this(0, context)
		{
		}

		/// <summary>
		/// Возвращает объявление объекта индекса, создавая его при первом обращении
		/// </summary>
		public TCommonObject GetCommonObject(TIndex index)
		{
			if (ReferenceEquals(index, null))
				throw new ArgumentNullException("index");
			TCommonObject result;
			if (!m_commonObjects.TryGetValue(index, out result))
			{
				result = new TCommonObject();
				result.Index = index;
				m_commonObjects.Add(index, result);
				m_order.Add(result);
			}
			return result;
		}

		/// <summary>
		/// Создает набор из объектов, условия которых выполняются для делителей (первый - основной)
		/// </summary>
		public TSet GetSet(params TDvsr[] divisors)
		{
			// The first divisor is the main one; an empty array throws IndexOutOfRangeException
			// here.
			var divisor = divisors[0];
			PrepareGenerateSet(divisor, m_context);
			var objects = new List<TConcreteObject>();
			foreach (var commonObject in m_order)
			{
				// IsTrue checks each divisor, so with divisors A and B a declaration is generated
				// only when its condition holds for both.
				if (commonObject.Condition.IsTrue(divisors))
					objects.Add(commonObject.Generate(m_context, divisors));
			}
			// The hook sees the list before the set is built, so it can add, drop or reorder
			// objects.
			FinalizeGenerateSet(divisor, m_context, objects);
			var set = new TSet();
			foreach (var obj in objects)
				set.Add(obj);
			return set;
		}

		protected virtual void PrepareGenerateSet(TDvsr divisor, TContext context)
		{
		}

		protected virtual void FinalizeGenerateSet(TDvsr divisor, TContext context, IList<TConcreteObject> objects)
		{
		}
	}
}
