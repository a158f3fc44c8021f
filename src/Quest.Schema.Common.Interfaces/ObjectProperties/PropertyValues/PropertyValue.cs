/*
 * Immutable holder of one typed property value.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues
{
	public sealed class PropertyValue<T> : IPropertyValue<T>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T m_value;

		public PropertyValue(T value)
		{
			m_value = value;
		}

		public T Value
		{
			[DebuggerStepThrough]
			get { return m_value; }
		}

		public override String ToString()
		{
			// Formats with the invariant culture, so numbers and dates print the same whatever the
			// thread's culture is.
			return Convert.ToString(m_value, CultureInfo.InvariantCulture);
		}
	}
}
