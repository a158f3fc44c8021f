using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;
using Quest.Schema.Common.Types.Interfaces.Properties.Strategy.ContextEnabledMethod;
using Quest.Schema.Common.Types.Properties.Common;

namespace Quest.Schema.Common.Types.Properties.BaseForModelAndActions
{
	/// <summary>
	/// Объявление основного типа, свойства которого собраны в <see cref="PropertyDeclarationCollection{TProperty, THolderContext}"/>
	/// </summary>
	public abstract class CommonMainTypeBase<TDvsr, TCommonProperty, TProperty, THolderContext, TContext>
		: CommonMainType<TDvsr,
			CommonItemType<TDvsr, ItemType<TProperty, PropertyDeclarationCollection<TProperty, THolderContext>>, TCommonProperty, TProperty, PropertyDeclarationCollection<TProperty, THolderContext>, TContext>,
			ItemType<TProperty, PropertyDeclarationCollection<TProperty, THolderContext>>,
			TCommonProperty,
			TProperty,
			PropertyDeclarationCollection<TProperty, THolderContext>,
			TContext>,
		IPropertyContextEnabledSetter<TDvsr, THolderContext>
		where TCommonProperty : ICommonPropertyBase<TDvsr, TProperty, TContext>
		where TProperty : IPropertyDeclaration<THolderContext>
	{
	}
}
