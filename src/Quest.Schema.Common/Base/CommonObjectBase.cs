/*
 * Base for an object declaration that carries a condition on divisors and builds a concrete object
 * from itself. Generate creates the object through its parameterless constructor, copies the index
 * onto it, then calls CustomInitialize so a subclass fills in the rest from the context and
 * divisors.
 */
using System;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Declarations.Base;

namespace Quest.Schema.Common.Base
{
	/// <summary>
	/// Объявление объекта: по нему для делителей, при которых выполняется его условие, создается конкретный объект
	/// </summary>
	public abstract class CommonObjectBase<TDvsr, TIndex, TConcreteObject, TContext> : ICommonObject<TDvsr>
		where TConcreteObject : ConcreteObjectBase<TIndex>, new()
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TIndex m_index;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Condition<TDvsr> m_condition = new Condition<TDvsr>(divisor => true);

		public TIndex Index
		{
			[DebuggerStepThrough]
			get { return m_index; }
			internal set { m_index = value; }
		}

		public Condition<TDvsr> Condition
		{
			[DebuggerStepThrough]
			get { return m_condition; }
			// Null is rejected, so Condition is never null and IsTrue can always be called; the
			// default accepts every divisor.
			set
			{
				if (ReferenceEquals(value, null))
					throw new ArgumentNullException("value");
				m_condition = value;
			}
		}

		/// <summary>
		/// Создает конкретный объект для делителей
		/// </summary>
		public TConcreteObject Generate(TContext context, TDvsr[] divisors)
		{
			var concreteObj = new TConcreteObject();
			// The index is set before CustomInitialize so overrides can already read it.
			concreteObj.Index = m_index;
			CustomInitialize(concreteObj, context, divisors);
			return concreteObj;
		}

		protected virtual void CustomInitialize(TConcreteObject concreteObj, TContext context, TDvsr[] divisors)
		{
		}
	}
}
