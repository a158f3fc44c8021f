/*
 * Gives an object a PropertyValueCollection that maps each property description to its value.
 */
namespace Quest.Schema.Common.Interfaces.ObjectProperties
{
	public interface IPropertyHolder
	{
		PropertyValueCollection Properties { get; }
	}
}
