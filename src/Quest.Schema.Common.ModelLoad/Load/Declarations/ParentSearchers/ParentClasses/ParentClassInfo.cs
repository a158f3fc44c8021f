using System.Diagnostics;

namespace Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers.ParentClasses
{
	/// <summary>
	/// Как найти родителя объекта по классу: текущий элемент уровня или объект по типам и идентификаторам
	/// </summary>
	public sealed class ParentClassInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool m_isCurrentForLevel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly byte m_beginLevel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int[] m_searchLevelTypes;

		/// <summary>Родитель - текущий элемент уровня <paramref name="beginLevel"/></summary>
		public ParentClassInfo(byte beginLevel)
		{
			// Level form. It has no search types, so SearchLevelDepth is 0.
			m_isCurrentForLevel = true;
			m_beginLevel = beginLevel;
			m_searchLevelTypes = new int[0];
		}

		/// <summary>Родитель - объект последнего из типов, найденный по идентификаторам, по одному на тип</summary>
		public ParentClassInfo(int[] searchLevelTypes)
		{
			// Search form: IsCurrentForLevel stays false and BeginLevel stays 0. The array is kept
			// as given, not copied.
			m_searchLevelTypes = searchLevelTypes;
		}

		public bool IsCurrentForLevel
		{
			[DebuggerStepThrough]
			get { return m_isCurrentForLevel; }
		}

		public byte BeginLevel
		{
			[DebuggerStepThrough]
			get { return m_beginLevel; }
		}

		/// <summary>
		/// Number of id fields ParentSearcherByObjectClass reads after the class field.
		/// </summary>
		public int SearchLevelDepth
		{
			[DebuggerStepThrough]
			get { return m_searchLevelTypes.Length; }
		}

		public int[] SearchLevelTypes
		{
			[DebuggerStepThrough]
			get { return m_searchLevelTypes; }
		}
	}
}
