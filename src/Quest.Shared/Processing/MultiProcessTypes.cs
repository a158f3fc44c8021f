namespace Quest.Shared.Processing
{
	public enum MultiProcessTypes
	{
		/// <summary>Процент общего процесса - сумма процентов подпроцессов, взвешенных их долями</summary>
		EvenProcessesSum
	}
}
