using System;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Declarations
{
	/// <summary>
	/// Условие на делители, для которых действует объявление
	/// </summary>
	public sealed class Condition<TDvsr>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func<TDvsr, Boolean> m_predicate;

		public Condition(Func<TDvsr, Boolean> predicate)
		{
			if (ReferenceEquals(predicate, null))
				throw new ArgumentNullException("predicate");
			m_predicate = predicate;
		}

		/// <summary>
		/// Условие выполняется для каждого из делителей
		/// </summary>
		public Boolean IsTrue(params TDvsr[] divisors)
		{
			foreach (var divisor in divisors)
			{
				if (!m_predicate(divisor))
					return false;
			}
			return true;
		}
	}
}
