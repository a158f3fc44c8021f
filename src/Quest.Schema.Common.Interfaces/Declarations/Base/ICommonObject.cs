namespace Quest.Schema.Common.Interfaces.Declarations.Base
{
	/// <summary>
	/// Объект объявления, действующий при своем условии
	/// </summary>
	public interface ICommonObject<TDvsr>
	{
		Condition<TDvsr> Condition { get; }
	}
}
