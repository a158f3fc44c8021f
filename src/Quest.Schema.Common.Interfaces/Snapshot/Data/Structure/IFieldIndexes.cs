namespace Quest.Schema.Common.Interfaces.Snapshot.Data.Structure
{
	/// <summary>
	/// Поля скриптов снимка, объявленные платформой
	/// </summary>
	public interface IFieldIndexes
	{
	}
}
