/*
 * A plain list of property declarations, all tied to the same holder context type.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.ObjectProperties;

namespace Quest.Schema.Common.ObjectProperties.Collection.Common
{
	public sealed class PropertyDeclarationCollection<TProperty, THolderContext> : List<TProperty>
		where TProperty : IPropertyDeclaration<THolderContext>
	{
	}
}
