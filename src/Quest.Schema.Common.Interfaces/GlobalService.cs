namespace Quest.Schema.Common.Interfaces
{
	/// <summary>
	/// Сервис, который платформа регистрирует в <see cref="GlobalServices"/>
	/// </summary>
	public abstract class GlobalService
	{
	}
}
