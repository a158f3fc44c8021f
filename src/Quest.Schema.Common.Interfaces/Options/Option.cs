/*
 * Defines an option key bound to a group, with a name used only for display and a fallback value
 * returned when no value is set. Option does not override equality, so two options with the same
 * name are still distinct dictionary keys.
 */
using System;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Options
{
	/// <summary>
	/// Ключ опции: группа, имя и значение по умолчанию
	/// </summary>
	public sealed class Option
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly OptionGroup m_group;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Object m_defaultValue;

		public Option(OptionGroup group, String name, Object defaultValue)
		{
			// A group is required because option lookups filter by group; the name may be null.
			if (ReferenceEquals(group, null))
				throw new ArgumentNullException("group");
			m_group = group;
			m_name = name;
			m_defaultValue = defaultValue;
		}

		public OptionGroup Group
		{
			[DebuggerStepThrough]
			get { return m_group; }
		}

		public Object DefaultValue
		{
			[DebuggerStepThrough]
			get { return m_defaultValue; }
		}

		public override String ToString()
		{
			return m_name;
		}
	}
}
