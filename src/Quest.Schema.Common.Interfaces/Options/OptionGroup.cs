/*
 * Names an option group; groups match by instance, so an equal name does not make two groups the
 * same.
 */
using System;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Options
{
	public sealed class OptionGroup
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_name;

		public OptionGroup(String name)
		{
			m_name = name;
		}

		public override String ToString()
		{
			return m_name;
		}
	}
}
