/*
 * A main type declaration. On first use it builds two things from its TypeInfo: the extension
 * property declarations, and one item type declaration without extension plus one per extension.
 * It acts as a property info visitor so that each PropertyInfo yields a typed declaration through
 * the subclass. Generation adds the extension properties and the item types whose conditions hold
 * for the divisors. GetProperties and GetItemTypesByMask let subclasses find declarations in order
 * to configure them. Every reader of the lists calls Declare first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;

namespace Quest.Schema.Common.Types.Properties.Common
{
	/// <summary>
	/// Объявление основного типа: типы его элементов (без расширения и с расширениями) и свойства, названные его <see cref="TypeInfo"/>
	/// </summary>
	public abstract class CommonMainType<TDvsr, TCommonItemType, TItemType, TCommonProperty, TProperty, TPropertyCollection, TContext>
		: CommonObjectBase<TDvsr, TypeInfo, MainType<TItemType, TProperty, TPropertyCollection>, TContext>, IPropertyInfoVisitor<TCommonProperty>
		where TCommonItemType : CommonItemType<TDvsr, TItemType, TCommonProperty, TProperty, TPropertyCollection, TContext>, new()
		where TItemType : ItemType<TProperty, TPropertyCollection>, new()
		where TCommonProperty : ICommonPropertyBase<TDvsr, TProperty, TContext>
		where TPropertyCollection : ICollection<TProperty>, new()
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<TCommonItemType> m_itemTypes;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<TCommonProperty> m_extensionProperties;

		public TypeInfo Info
		{
			[DebuggerStepThrough]
			get { return Index; }
		}

		protected abstract TCommonProperty ProtectedGenerateCommonProperty<TValue>();

		/// <summary>
		/// Объявления свойства в типах элементов из маски расширений (пустая маска - во всех) или объявление свойства-расширения
		/// </summary>
		protected IEnumerable<TCommonProperty> GetProperties<TValue>(Condition<TDvsr> condition, PropertyInfo<TValue> info, Int32[] extensionMask)
		{
			// The lists stay null until Declare has run.
			Declare();
			if (info.IsExtension)
				return m_extensionProperties.Where(p => ReferenceEquals(p.Index, info)).ToList();
			// A non-extension property gets its own declaration in every item type, so the result
			// holds one declaration per selected item type.
			return GetItemTypesByMask(condition, extensionMask).SelectMany(t => t.Properties).Where(p => ReferenceEquals(p.Index, info)).ToList();
		}

		/// <summary>
		/// Объявления типов элементов с расширениями из маски (пустая маска - все)
		/// </summary>
		protected IEnumerable<TCommonItemType> GetItemTypesByMask(Condition<TDvsr> condition, params Int32[] extensionMask)
		{
			Declare();
			// The main-type bits are masked out of the index, leaving the extension. The plain
			// item type has extension 0, so a mask of { 0 } selects only it. An empty mask selects
			// them all.
			return m_itemTypes.Where(t => extensionMask.Length == 0 || extensionMask.Contains(t.Index & ~TypeInfo.MainTypeMask)).ToList();
		}

		protected override void CustomInitialize(MainType<TItemType, TProperty, TPropertyCollection> concreteObj, TContext context, TDvsr[] divisors)
		{
			base.CustomInitialize(concreteObj, context, divisors);
			Declare();
			foreach (var property in m_extensionProperties)
			{
				if (property.Condition.IsTrue(divisors))
					concreteObj.AddExtensionProperty(property.GenerateProperty(context, divisors));
			}
			// The item context carries the concrete main type, which already holds the extension
			// properties added above.
			var itemContext = new ItemTypeContext<IPropertyMainType<TProperty>, TContext>(concreteObj, context);
			foreach (var itemType in m_itemTypes)
			{
				if (itemType.Condition.IsTrue(divisors))
					concreteObj.ItemTypes.Add(itemType.Index, itemType.Generate(itemContext, divisors));
			}
		}

		TCommonProperty IPropertyInfoVisitor<TCommonProperty>.Visit<TValue>(PropertyInfo<TValue> info)
		{
			// The subclass creates the typed declaration, and the index is set before it is
			// returned.
			var property = ProtectedGenerateCommonProperty<TValue>();
			property.SetIndex(info);
			return property;
		}

		private void Declare()
		{
			// The lists are built once per instance; later calls return at once.
			if (!ReferenceEquals(m_itemTypes, null))
				return;
			m_itemTypes = new List<TCommonItemType>();
			m_extensionProperties = new List<TCommonProperty>();
			var properties = new List<PropertyInfo>();
			foreach (var property in Info.Properties)
			{
				if (property.IsExtension)
					m_extensionProperties.Add(property.Accept(this));
				else
					properties.Add(property);
			}
			// The plain item type gets only the non-extension properties. Each extension adds its
			// own properties to those. For example, with p1 and p2 and extension 4 adding p3, the
			// result is Index|0 with {p1,p2} and Index|4 with {p1,p2,p3}.
			m_itemTypes.Add(DeclareItemType(0, properties));
			foreach (var extension in Info.Extensions)
				m_itemTypes.Add(DeclareItemType(extension.Key, properties.Concat(extension.Value)));
		}

		private TCommonItemType DeclareItemType(Int32 extension, IEnumerable<PropertyInfo> properties)
		{
			var itemType = new TCommonItemType();
			// Combines the main type index with the extension bits, giving the full item type
			// index.
			itemType.Index = Info.Index | extension;
			foreach (var property in properties)
				itemType.Properties.Add(property.Accept(this));
			return itemType;
		}
	}
}
