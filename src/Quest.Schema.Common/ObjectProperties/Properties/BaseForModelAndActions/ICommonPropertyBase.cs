/*
 * Contract for a property declaration that has a PropertyInfo index and a condition over divisors.
 * For a given context and divisor array it creates the concrete property. Setting the index and
 * generating are internal to the assembly.
 */
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.ObjectProperties;

namespace Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions
{
	/// <summary>
	/// Объявление свойства типа: по нему для делителей создается свойство <typeparamref name="TProperty"/>
	/// </summary>
	public interface ICommonPropertyBase<TDvsr, TProperty, TContext>
	{
		PropertyInfo Index { get; }

		Condition<TDvsr> Condition { get; }

		/// <summary>
		/// Called by the declaring main type's visitor on each newly created declaration.
		/// </summary>
		internal void SetIndex(PropertyInfo info);

		internal TProperty GenerateProperty(TContext context, TDvsr[] divisors);
	}

	public interface ICommonPropertyBase<TDvsr, TProperty, THolderContext, TContext> : ICommonPropertyBase<TDvsr, TProperty, TContext>
		where TProperty : IPropertyDeclaration<THolderContext>
	{
	}
}
