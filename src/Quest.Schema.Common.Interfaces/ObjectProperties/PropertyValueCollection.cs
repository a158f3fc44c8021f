/*
 * Maps property descriptions to their values; keys compare by reference, since the shown
 * PropertyInfo does not override equality.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;

namespace Quest.Schema.Common.Interfaces.ObjectProperties
{
	/// <summary>
	/// Значения свойств объекта
	/// </summary>
	public sealed class PropertyValueCollection : Dictionary<PropertyInfo, IPropertyValue>
	{
		public PropertyValueCollection()
		{
		}

		public PropertyValueCollection(IDictionary<PropertyInfo, IPropertyValue> values)
			: base(values)
		{
		}

		public Boolean TryGetNotNullProperty(PropertyInfo info, out IPropertyValue value)
		{
			// Returns false both for a missing key and for a key stored with a null value.
			return TryGetValue(info, out value) && !ReferenceEquals(value, null);
		}
	}
}
