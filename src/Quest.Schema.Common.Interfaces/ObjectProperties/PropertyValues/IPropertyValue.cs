/*
 * Non-generic marker for property values, with a typed subinterface that exposes Value.
 */
namespace Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues
{
	public interface IPropertyValue
	{
	}

	public interface IPropertyValue<T> : IPropertyValue
	{
		T Value { get; }
	}
}
