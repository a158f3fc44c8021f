namespace Quest.Schema.Common.Base
{
	/// <summary>
	/// Контекст генерации наборов, которым контекст не нужен
	/// </summary>
	public sealed class NullContext
	{
	}
}
