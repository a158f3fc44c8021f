/*
 * One immutable step of a search path: the name to match at that tree level and the type index of
 * the object expected there.
 */
using System;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Tree.Search
{
	/// <summary>
	/// Уровень пути поиска: имя и тип объекта
	/// </summary>
	public sealed class SearchLevel<T>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T m_name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Int32 m_typeIndex;

		public SearchLevel(T name, Int32 typeIndex)
		{
			m_name = name;
			m_typeIndex = typeIndex;
		}

		public T Name
		{
			[DebuggerStepThrough]
			get { return m_name; }
		}

		public Int32 TypeIndex
		{
			[DebuggerStepThrough]
			get { return m_typeIndex; }
		}
	}
}
