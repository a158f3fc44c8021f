/*
 * Splits one progress callback across sub-processes that run one after another, each with a
 * weight. NextProcess hands out a callback that maps that sub-process's 0 to 100 percent into its
 * share of the parent's range, so sub-processes must run in the order their weights were added.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quest.Shared.Processing
{
	/// <summary>
	/// Делит ход одного процесса между несколькими последовательными подпроцессами
	/// </summary>
	public sealed class MultiProcess
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ICallBack m_callback;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<Int32> m_weights;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Int32 m_next;

		/// <param name="type">Как ход подпроцессов складывается в общий; есть один способ - <see cref="MultiProcessTypes.EvenProcessesSum"/></param>
		/// <param name="callback">Обратный вызов общего процесса</param>
		public MultiProcess(MultiProcessTypes type, ICallBack callback)
		{
			// A null callback is replaced by one that ignores all reports.
			CallBack.InitCallBack(ref callback);
			m_callback = callback;
			m_weights = new List<Int32>();
		}

		/// <summary>Добавляет подпроцессы с указанными долями</summary>
		public void AddRangeProcess(params Int32[] weights)
		{
			m_weights.AddRange(weights);
		}

		/// <summary>Возвращает обратный вызов следующего подпроцесса</summary>
		public ICallBack NextProcess()
		{
			// Only the first sub-process starts the parent; EndProcess must be called separately
			// to finish it.
			if (m_next == 0)
				m_callback.BeginProcess();
			Int32 before = 0;
			Int32 total = 0;
			for (var i = 0; i < m_weights.Count; i++)
			{
				if (i < m_next)
					before += m_weights[i];
				total += m_weights[i];
			}
			// Weights are summed on each call, so weights added later affect only later
			// sub-processes; calling this more times than there are weights throws
			// ArgumentOutOfRangeException.
			return new SubProcess(m_callback, before, m_weights[m_next++], total);
		}

		public void EndProcess()
		{
			m_callback.EndProcess();
		}

		private sealed class SubProcess : ICallBack
		{
			private readonly ICallBack m_parent;
			private readonly Int32 m_before;
			private readonly Int32 m_weight;
			private readonly Int32 m_total;

			public SubProcess(ICallBack parent, Int32 before, Int32 weight, Int32 total)
			{
				m_parent = parent;
				m_before = before;
				m_weight = weight;
				m_total = total;
			}

			public Boolean IsAborted
			{
				get { return m_parent.IsAborted; }
			}

			public void BeginProcess()
			{
				SendPercentCallBack(0);
			}

			public void SendPercentCallBack(Int32 percent)
			{
				// With weights 1 and 3, the second sub-process at 50% reports (1*100 + 50*3)/4 =
				// 62, because integer division drops the fraction; a zero total throws
				// DivideByZeroException.
				m_parent.SendPercentCallBack((m_before * 100 + percent * m_weight) / m_total);
			}

			public void EndProcess()
			{
				SendPercentCallBack(100);
			}
		}
	}
}
