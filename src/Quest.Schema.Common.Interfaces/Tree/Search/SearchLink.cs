namespace Quest.Schema.Common.Interfaces.Tree.Search
{
	/// <summary>
	/// Ссылка на объект по поиску. Свойство такого типа требует метода загрузки зависимости
	/// </summary>
	public sealed class SearchLink
	{
	}
}
