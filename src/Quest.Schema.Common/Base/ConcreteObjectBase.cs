using System.Diagnostics;

namespace Quest.Schema.Common.Base
{
	/// <summary>
	/// Объект набора, созданный по объявлению для конкретных делителей
	/// </summary>
	public abstract class ConcreteObjectBase<TIndex>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TIndex m_index;

		public TIndex Index
		{
			[DebuggerStepThrough]
			get { return m_index; }
			// Set only by Generate, which copies it from the declaration.
			internal set { m_index = value; }
		}
	}
}
