using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces.Types;

namespace Quest.Schema.Common.Types.Properties.Common
{
	/// <summary>
	/// Типы элементов основного типа по расширению
	/// </summary>
	public sealed class ItemTypeCollection<TItemType> : IEnumerable<TItemType>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<Int32, TItemType> m_items = new Dictionary<Int32, TItemType>();

		/// <summary>
		/// Тип элемента по битам расширения индекса <paramref name="typeIndex"/> (0 - тип без расширения)
		/// </summary>
		public TItemType this[Int32 typeIndex]
		{
			get { return m_items[typeIndex & ~TypeInfo.MainTypeMask]; }
		}

		internal void Add(Int32 typeIndex, TItemType itemType)
		{
			m_items.Add(typeIndex & ~TypeInfo.MainTypeMask, itemType);
		}

		public IEnumerator<TItemType> GetEnumerator()
		{
			return m_items.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
