/*
 * Immutable pair of an index and a required name. ToString shows the name, and there is no value
 * equality, so equal pairs are still distinct objects.
 */
using System;
using System.Diagnostics;

namespace Quest.Shared.Dictionary
{
	/// <summary>
	/// Индекс с именем
	/// </summary>
	public class NamedIndex<T>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T m_index;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_name;

		public NamedIndex(T index, String name)
		{
			if (ReferenceEquals(name, null))
				throw new ArgumentNullException("name");
			m_index = index;
			m_name = name;
		}

		public T Index
		{
			[DebuggerStepThrough]
			get { return m_index; }
		}

		public String Name
		{
			[DebuggerStepThrough]
			get { return m_name; }
		}

		public override String ToString()
		{
			return m_name;
		}
	}
}
