using System;
using System.Diagnostics;
using Quest.Schema.Common.Base;

namespace Quest.Schema.Common.Types.Properties.Common
{
	/// <summary>
	/// Тип элемента: основной тип с расширением (индекс = индекс основного типа | расширение) и его свойства
	/// </summary>
	public class ItemType<TProperty, TPropertyCollection> : ConcreteObjectBase<Int32>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TPropertyCollection m_properties;

		public TPropertyCollection Properties
		{
			[DebuggerStepThrough]
			get { return m_properties; }
			internal set { m_properties = value; }
		}
	}
}
