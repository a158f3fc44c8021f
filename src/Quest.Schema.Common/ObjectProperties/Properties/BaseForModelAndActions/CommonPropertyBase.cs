/*
 * Base for property declarations whose index is a PropertyInfo. It implements the internal
 * interface members by storing the index and by delegating creation of the concrete property to
 * Generate.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.ObjectProperties;

namespace Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions
{
	/// <summary>
	/// Объявление свойства со значением <typeparamref name="TValue"/>; его индекс - описание свойства
	/// </summary>
	public abstract class CommonPropertyBase<TDvsr, TValue, TConcreteObject, TProperty, THolderContext, TContext>
		: CommonObjectBase<TDvsr, PropertyInfo, TConcreteObject, TContext>, ICommonPropertyBase<TDvsr, TProperty, THolderContext, TContext>
		where TConcreteObject : PropertyDeclaration<TValue, THolderContext>, TProperty, new()
		where TProperty : IPropertyDeclaration<THolderContext>
	{
		void ICommonPropertyBase<TDvsr, TProperty, TContext>.SetIndex(PropertyInfo info)
		{
			// The visitor in CommonMainType calls this right after it creates the declaration,
			// before any generation.
			Index = info;
		}

		TProperty ICommonPropertyBase<TDvsr, TProperty, TContext>.GenerateProperty(TContext context, TDvsr[] divisors)
		{
			return Generate(context, divisors);
		}
	}
}
