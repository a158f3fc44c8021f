using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.ObjectProperties;

namespace Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions
{
	/// <summary>
	/// Свойство типа, созданное по объявлению для делителей
	/// </summary>
	public abstract class PropertyDeclaration<TValue, THolderContext> : ConcreteObjectBase<PropertyInfo>, IPropertyDeclaration<THolderContext>
	{
		/// <summary>
		/// The Index of a property declaration is its PropertyInfo; Info only exposes it under a
		/// typed name.
		/// </summary>
		public PropertyInfo Info
		{
			get { return Index; }
		}
	}
}
