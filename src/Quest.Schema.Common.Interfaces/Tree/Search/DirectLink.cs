/*
 * Pairs a numeric link id with a path. The path is returned only by ToString, and links have no
 * value equality, so two links with the same id are still distinct objects.
 */
using System;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Tree.Search
{
	/// <summary>
	/// Прямая ссылка на объект модели по его идентификатору ссылки
	/// </summary>
	public sealed class DirectLink
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Int32 m_linkId;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_path;

		public DirectLink(Int32 linkId, String path)
		{
			m_linkId = linkId;
			m_path = path;
		}

		public Int32 LinkId
		{
			[DebuggerStepThrough]
			get { return m_linkId; }
		}

		public override String ToString()
		{
			return m_path;
		}
	}
}
