/*
 * Keeps the platform's object types keyed by type index, filled once from the constructor
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Types
{
	/// <summary>
	/// Типы объектов платформы
	/// </summary>
	public class SchemaService : GlobalService
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<Int32, TypeInfo> m_types;

		public SchemaService(params TypeInfo[] types)
		{
			m_types = new Dictionary<Int32, TypeInfo>();
			foreach (var type in types)
				m_types.Add(type.Index, type);
		}

		public IDictionary<Int32, TypeInfo> Types
		{
			[DebuggerStepThrough]
			get { return m_types; }
		}
	}
}
