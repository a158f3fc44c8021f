/*
 * Reports a process's start, its percent progress and its end, and whether it was aborted.
 */
using System;

namespace Quest.Shared.Processing
{
	public interface ICallBack : ICanceling
	{
		void BeginProcess();

		void SendPercentCallBack(Int32 percent);

		void EndProcess();
	}
}
