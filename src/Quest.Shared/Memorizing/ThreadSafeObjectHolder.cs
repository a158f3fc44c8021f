using System;
using System.Diagnostics;

namespace Quest.Shared.Memorizing
{
	/// <summary>
	/// Хранит значение, создаваемое один раз при первом обращении из любого потока
	/// </summary>
	public sealed class ThreadSafeObjectHolder<T>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Lazy<T> m_value;

		public ThreadSafeObjectHolder(Func<T> generator)
		{
			if (ReferenceEquals(generator, null))
				throw new ArgumentNullException("generator");
			m_value = new Lazy<T>(generator);
		}

		public T Value
		{
			[DebuggerStepThrough]
			get { return m_value.Value; }
		}
	}
}
