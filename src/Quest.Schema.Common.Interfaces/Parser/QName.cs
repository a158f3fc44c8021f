/*
 * Holds a name split into parts that is shown joined with dots, plus a comparer that treats two
 * names as equal when their parts match in order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Quest.Schema.Common.Interfaces.Parser
{
	/// <summary>
	/// Квалифицированное имя объекта, найденное разбором текста
	/// </summary>
	public sealed class QName
	{
		public static readonly IEqualityComparer<QName> DefaultEqualityComparer = new PartsComparer();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String[] m_parts;

		public QName(params String[] parts)
		{
			m_parts = parts;
		}

		public IList<String> Parts
		{
			[DebuggerStepThrough]
			get { return m_parts; }
		}

		public override String ToString()
		{
			return String.Join(".", m_parts);
		}

		private sealed class PartsComparer : IEqualityComparer<QName>
		{
			public Boolean Equals(QName x, QName y)
			{
				return x.m_parts.SequenceEqual(y.m_parts);
			}

			public Int32 GetHashCode(QName obj)
			{
				// Equal part sequences join to the same string, so hashes agree with Equals; parts
				// "a.b","c" and "a","b.c" share a hash but are not equal.
				return obj.ToString().GetHashCode();
			}
		}
	}
}
