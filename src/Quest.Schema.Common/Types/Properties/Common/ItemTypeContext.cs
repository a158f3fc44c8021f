/*
 * Immutable pair passed to item type creation: the main type the item belongs to and the context
 * of the set being built.
 */
using System.Diagnostics;

namespace Quest.Schema.Common.Types.Properties.Common
{
	/// <summary>
	/// Контекст создания типа элемента: его основной тип и контекст набора
	/// </summary>
	public sealed class ItemTypeContext<TMainType, TContext>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TMainType m_mainType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TContext m_context;

		public ItemTypeContext(TMainType mainType, TContext context)
		{
			m_mainType = mainType;
			m_context = context;
		}

		public TMainType MainType
		{
			[DebuggerStepThrough]
			get { return m_mainType; }
		}

		public TContext Context
		{
			[DebuggerStepThrough]
			get { return m_context; }
		}
	}
}
