/*
 * Holds the type indexes behind a group type.
 */
using System;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Types
{
	/// <summary>
	/// Группа типов, которая стоит за типом-группой
	/// </summary>
	public sealed class TypeGroup
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Int32[] m_indexes;

		public TypeGroup(params Int32[] indexes)
		{
			// The caller's array itself is kept, so later changes to it show through Indexes.
			m_indexes = indexes;
		}

		public Int32[] Indexes
		{
			[DebuggerStepThrough]
			get { return m_indexes; }
		}
	}
}
