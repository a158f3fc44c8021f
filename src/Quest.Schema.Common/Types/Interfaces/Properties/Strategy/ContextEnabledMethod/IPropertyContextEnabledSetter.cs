namespace Quest.Schema.Common.Types.Interfaces.Properties.Strategy.ContextEnabledMethod
{
	/// <summary>
	/// Объявление типа, в котором задаются методы свойств для контекста иерархии
	/// </summary>
	public interface IPropertyContextEnabledSetter<TDvsr, THolderContext>
	{
	}
}
