namespace Quest.Schema.Common.Interfaces.ObjectProperties
{
	/// <summary>
	/// Действие над свойством, которому нужен тип значения свойства
	/// </summary>
	internal interface IPropertyInfoVisitor<TResult>
	{
		TResult Visit<TValue>(PropertyInfo<TValue> info);
	}
}
