using System;

namespace Quest.Shared.Processing
{
	/// <summary>
	/// Обратный вызов по умолчанию: процесс не прерывается, о ходе процесса никому не сообщается
	/// </summary>
	public sealed class CallBack : ICallBack
	{
		public Boolean IsAborted
		{
			get { return false; }
		}

		public void BeginProcess()
		{
		}

		public void SendPercentCallBack(Int32 percent)
		{
		}

		public void EndProcess()
		{
		}

		public static void InitCallBack(ref ICallBack callback)
		{
			if (ReferenceEquals(callback, null))
				callback = new CallBack();
		}
	}
}
