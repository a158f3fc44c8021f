using System.Collections.Generic;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Model.Dependencies
{
	/// <summary>
	/// Зависимости объекта: от каких объектов он зависит (Above) и какие зависят от него (Under)
	/// </summary>
	public sealed class ObjectDepends
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<Depend> m_above;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<Depend> m_under;

		public ObjectDepends()
		{
			m_above = new List<Depend>();
			m_under = new List<Depend>();
		}

		public List<Depend> Above
		{
			[DebuggerStepThrough]
			get { return m_above; }
		}

		public List<Depend> Under
		{
			[DebuggerStepThrough]
			get { return m_under; }
		}
	}
}
