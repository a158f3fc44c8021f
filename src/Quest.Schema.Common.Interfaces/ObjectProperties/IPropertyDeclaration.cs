/*
 * Exposes the PropertyInfo description of a property declared for a holder context type.
 */
namespace Quest.Schema.Common.Interfaces.ObjectProperties
{
	public interface IPropertyDeclaration<THolderContext>
	{
		PropertyInfo Info { get; }
	}
}
