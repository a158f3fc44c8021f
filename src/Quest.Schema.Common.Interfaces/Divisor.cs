namespace Quest.Schema.Common.Interfaces
{
	/// <summary>
	/// Делитель: версия платформы, по которой выбираются объявления. Каждая версия - один экземпляр
	/// </summary>
	public abstract class Divisor
	{
	}
}
