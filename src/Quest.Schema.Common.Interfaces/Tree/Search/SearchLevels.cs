/*
 * Builds a search path as an ordered list of levels that starts at a given tree depth; the
 * non-generic base lets callers read the start depth and the last type index without knowing the
 * name type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Tree.Search
{
	/// <summary>
	/// Путь поиска объекта в дереве, начиная с уровня <see cref="BeginLevel"/>
	/// </summary>
	public abstract class SearchLevels
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Byte m_beginLevel;

		protected SearchLevels(Byte beginLevel)
		{
			m_beginLevel = beginLevel;
		}

		public Byte BeginLevel
		{
			[DebuggerStepThrough]
			get { return m_beginLevel; }
		}

		public abstract Int32 LastLevelTypeIndex { get; }
	}

	public sealed class SearchLevels<T> : SearchLevels, IEnumerable<SearchLevel<T>>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<SearchLevel<T>> m_levels;

		public SearchLevels(Int32 capacity, Byte beginLevel)
			: base(beginLevel)
		{
			// Capacity only presizes the list; more levels can still be added.
			m_levels = new List<SearchLevel<T>>(capacity);
		}

		public void Add(SearchLevel<T> level)
		{
			m_levels.Add(level);
		}

		public SearchLevel<T> LastLevel
		{
			// Throws ArgumentOutOfRangeException when no level has been added, and
			// LastLevelTypeIndex throws the same way.
			get { return m_levels[m_levels.Count - 1]; }
		}

		public override Int32 LastLevelTypeIndex
		{
			get { return LastLevel.TypeIndex; }
		}

		public IEnumerator<SearchLevel<T>> GetEnumerator()
		{
			return m_levels.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override String ToString()
		{
			// Joins the level names with dots, e.g. levels A and B give A.B.
			return String.Join(".", m_levels.ConvertAll(l => Convert.ToString(l.Name)));
		}
	}
}
