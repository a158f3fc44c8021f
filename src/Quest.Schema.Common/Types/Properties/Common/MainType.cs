/*
 * Holds a main type's item types, keyed by the extension bits of their type index, and the list of
 * properties whose values form those bits.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Types;

namespace Quest.Schema.Common.Types.Properties.Common
{
	/// <summary>
	/// Основной тип: его типы элементов и свойства-расширения
	/// </summary>
	public sealed class MainType<TItemType, TProperty, TPropertyCollection> : ConcreteObjectBase<TypeInfo>, IPropertyMainType<TProperty>
		where TItemType : ItemType<TProperty, TPropertyCollection>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ItemTypeCollection<TItemType> m_itemTypes = new ItemTypeCollection<TItemType>();
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<TProperty> m_extensionProperties = new List<TProperty>();

		public ItemTypeCollection<TItemType> ItemTypes
		{
			[DebuggerStepThrough]
			get { return m_itemTypes; }
		}

		/// <summary>
		/// Returns the live list, so properties added later through AddExtensionProperty also
		/// appear in sequences obtained earlier.
		/// </summary>
		public IEnumerable<TProperty> ExtensionProperties
		{
			[DebuggerStepThrough]
			get { return m_extensionProperties; }
		}

		internal void AddExtensionProperty(TProperty property)
		{
			m_extensionProperties.Add(property);
		}
	}
}
