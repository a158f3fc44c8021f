using System;
using System.Collections.Generic;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;

namespace Quest.Schema.Common.Types.Properties.Common
{
	/// <summary>
	/// Объявления основных типов; по ним создается набор типов для делителей
	/// </summary>
	public class PropertySetGenerator<TDvsr, TCommonMainType, TCommonItemType, TItemType, TCommonProperty, TProperty, TPropertyCollection, TContext>
		: SetGeneratorBase<TDvsr, PropertySet<TItemType, TProperty, TPropertyCollection>, TypeInfo, TCommonMainType, MainType<TItemType, TProperty, TPropertyCollection>, TContext>
		where TCommonMainType : CommonMainType<TDvsr, TCommonItemType, TItemType, TCommonProperty, TProperty, TPropertyCollection, TContext>, new()
		where TCommonItemType : CommonItemType<TDvsr, TItemType, TCommonProperty, TProperty, TPropertyCollection, TContext>, new()
		where TItemType : ItemType<TProperty, TPropertyCollection>, new()
		where TCommonProperty : ICommonPropertyBase<TDvsr, TProperty, TContext>
		where TPropertyCollection : ICollection<TProperty>, new()
	{
		public PropertySetGenerator(Int32 capacity, TContext context)
			: base(capacity, context)
		{
		}

		public PropertySetGenerator(TContext context)
			: base(context)
		{
		}
	}
}
