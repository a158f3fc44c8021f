/*
 * Stores option values for a list of groups and falls back to each option's default when no value
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Options
{
	/// <summary>
	/// Значения опций одной или нескольких групп
	/// </summary>
	public sealed class OptionsStorage
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<OptionGroup> m_groups;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<Option, Object> m_values;

		public OptionsStorage(params OptionGroup[] groups)
		{
			m_groups = new List<OptionGroup>(groups);
			m_values = new Dictionary<Option, Object>();
		}

		public Boolean Contains(OptionGroup group)
		{
			// Membership is checked by reference, as OptionGroup does not override equality.
			return m_groups.Contains(group);
		}

		/// <summary>
		/// Возвращает значение опции или её значение по умолчанию
		/// </summary>
		public T Get<T>(Option option)
		{
			Object value;
			if (!m_values.TryGetValue(option, out value))
				value = option.DefaultValue;
			// A stored or default value of the wrong type throws InvalidCastException, and a null
			// value read as a non-nullable value type throws NullReferenceException.
			return (T)value;
		}

		public void Set(Option option, Object value)
		{
			if (ReferenceEquals(option, null))
				throw new ArgumentNullException("option");
			// Setting an option again replaces its earlier value; the option's group is not
			// checked against this storage's groups.
			m_values[option] = value;
		}

		internal IEnumerable<KeyValuePair<Option, Object>> Values
		{
			[DebuggerStepThrough]
			get { return m_values; }
		}
	}
}
