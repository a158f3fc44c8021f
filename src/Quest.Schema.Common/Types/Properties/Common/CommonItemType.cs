/*
 * Declaration of an item type. It holds the property declarations for one main type with one
 * extension. On generation it builds the concrete item type's property collection from the
 * declarations whose condition holds for the divisors.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;

namespace Quest.Schema.Common.Types.Properties.Common
{
	/// <summary>
	/// Объявление типа элемента; его индекс - индекс основного типа | расширение
	/// </summary>
	public class CommonItemType<TDvsr, TItemType, TCommonProperty, TProperty, TPropertyCollection, TContext>
		: CommonObjectBase<TDvsr, int, TItemType, ItemTypeContext<IPropertyMainType<TProperty>, TContext>>
		where TItemType : ItemType<TProperty, TPropertyCollection>, new()
		where TCommonProperty : ICommonPropertyBase<TDvsr, TProperty, TContext>
		where TPropertyCollection : ICollection<TProperty>, new()
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<TCommonProperty> m_properties = new List<TCommonProperty>();

		internal List<TCommonProperty> Properties
		{
			[DebuggerStepThrough]
			get { return m_properties; }
		}

		protected override void CustomInitialize(TItemType concreteObj, ItemTypeContext<IPropertyMainType<TProperty>, TContext> context, TDvsr[] divisors)
		{
			// The base initialization runs first, before the property collection is filled.
			base.CustomInitialize(concreteObj, context, divisors);
			// Each generation gets a new collection, so concrete item types never share one.
			var properties = new TPropertyCollection();
			foreach (var property in m_properties)
			{
				// A declaration whose condition fails for these divisors is left out of the
				// collection entirely.
				if (property.Condition.IsTrue(divisors))
					properties.Add(property.GenerateProperty(context.Context, divisors));
			}
			concreteObj.Properties = properties;
		}
	}
}
