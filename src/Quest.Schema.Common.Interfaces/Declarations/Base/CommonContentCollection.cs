/*
 * Keeps a list of values, each tied to a condition on divisors, behind an outer condition that is
 * either fixed at construction or read from an owning declaration object. A lookup first checks
 * the outer condition, then walks the values in insertion order and keeps those whose condition
 * holds for every given divisor. With crossing on, each match clears the earlier ones, so only the
 * last matching value remains.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Declarations.Base
{
	/// <summary>
	/// Значения объявления, каждое при своем условии на делители
	/// </summary>
	public sealed class CommonContentCollection<TDvsr, TValue>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Condition<TDvsr> m_condition;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ICommonObject<TDvsr> m_owner;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<KeyValuePair<Condition<TDvsr>, TValue>> m_values;

		public CommonContentCollection(Condition<TDvsr> condition, Boolean withConditionCrossing)
			: this(withConditionCrossing)
		{
			if (ReferenceEquals(condition, null))
				throw new ArgumentNullException("condition");
			m_condition = condition;
		}

		/// <summary>
		/// Коллекция объекта объявления: значения действуют при условии объекта
		/// </summary>
		public CommonContentCollection(ICommonObject<TDvsr> owner, Boolean withConditionCrossing)
			: this(withConditionCrossing)
		{
			if (ReferenceEquals(owner, null))
				throw new ArgumentNullException("owner");
			m_owner = owner;
		}

		private CommonContentCollection(Boolean withConditionCrossing)
		{
			WithConditionCrossing = withConditionCrossing;
			m_values = new List<KeyValuePair<Condition<TDvsr>, TValue>>();
		}

		/// <summary>
		/// Значение, добавленное позже, вычеркивает прежние для тех же делителей
		/// </summary>
		public Boolean WithConditionCrossing { get; set; }

		private Condition<TDvsr> Condition
		{
			// Read from the owner on every lookup rather than copied when the collection is built.
			get { return ReferenceEquals(m_owner, null) ? m_condition : m_owner.Condition; }
		}

		public void Add(Condition<TDvsr> condition, TValue value)
		{
			if (ReferenceEquals(condition, null))
				throw new ArgumentNullException("condition");
			m_values.Add(new KeyValuePair<Condition<TDvsr>, TValue>(condition, value));
		}

		/// <summary>
		/// Возвращает значения, условия которых выполняются для делителей
		/// </summary>
		public List<TValue> GetConcreteForDivisor(params TDvsr[] divisors)
		{
			var result = new List<TValue>();
			// If the outer condition fails, nothing is returned, even values whose own conditions
			// hold; with no divisors given, every condition holds.
			if (!Condition.IsTrue(divisors))
				return result;
			foreach (var value in m_values)
			{
				if (!value.Key.IsTrue(divisors))
					continue;
				// Example: A added under Version >= 1 and B under Version >= 2, asked for V2, give
				// [A, B] without crossing and [B] with it; asked for V1, both modes give [A].
				if (WithConditionCrossing)
					result.Clear();
				result.Add(value.Value);
			}
			return result;
		}

		public TValue GetFirstConcreteForDivisor(params TDvsr[] divisors)
		{
			var values = GetConcreteForDivisor(divisors);
			// Returns default when nothing matches; with crossing on this is the last matching
			// value, without it the first.
			return values.Count == 0 ? default(TValue) : values[0];
		}
	}
}
