/*
 * Returns the setter object through which property methods are set for the type described by a
 * TypeInfo.
 */
using Quest.Schema.Common.Interfaces.Types;

namespace Quest.Schema.Common.Types.Interfaces.Properties.Strategy.ContextEnabledMethod
{
	public interface IPropertySetGeneratorWithContextEnabled<TDvsr, THolderContext>
	{
		IPropertyContextEnabledSetter<TDvsr, THolderContext> GetSetter(TypeInfo info);
	}
}
