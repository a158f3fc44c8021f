namespace Quest.Schema.Common.Interfaces.ObjectProperties
{
	/// <summary>
	/// Контекст иерархии, в которой объекты модели держат свои свойства. Платформа задает свой
	/// </summary>
	public abstract class PropertyHolderContextBase
	{
	}
}
