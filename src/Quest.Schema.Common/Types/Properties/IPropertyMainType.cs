using System.Collections.Generic;

namespace Quest.Schema.Common.Types.Properties
{
	public interface IPropertyMainType<TProperty>
	{
		/// <summary>Свойства, значения которых - биты расширения типа объекта</summary>
		IEnumerable<TProperty> ExtensionProperties { get; }
	}
}
