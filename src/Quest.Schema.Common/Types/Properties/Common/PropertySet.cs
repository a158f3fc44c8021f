/*
 * A set of main types that can also look up item types by full type index, using a dictionary
 * flattened from every main type's item types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Types.WithItemTypes;
using Quest.Shared.Memorizing;

namespace Quest.Schema.Common.Types.Properties.Common
{
	/// <summary>
	/// Набор типов для делителей
	/// </summary>
	public sealed class PropertySet<TItemType, TProperty, TPropertyCollection>
		: Set<TypeInfo, MainType<TItemType, TProperty, TPropertyCollection>>, ITypeSetWithItemTypes<MainType<TItemType, TProperty, TPropertyCollection>, TItemType>
		where TItemType : ItemType<TProperty, TPropertyCollection>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ThreadSafeObjectHolder<Dictionary<Int32, TItemType>> m_types;

		public PropertySet()
		{
			// The dictionary is built once, on first access, so it holds only the main types and
			// item types present at that moment.
			m_types = new ThreadSafeObjectHolder<Dictionary<Int32, TItemType>>(GenerateTypes);
		}

		/// <summary>
		/// Типы элементов всех основных типов по полному индексу типа
		/// </summary>
		public IDictionary<Int32, TItemType> Types
		{
			[DebuggerStepThrough]
			get { return m_types.Value; }
		}

		public TItemType this[Int32 typeIndex]
		{
			// An index that is not in the dictionary throws KeyNotFoundException.
			get { return Types[typeIndex]; }
		}

		private Dictionary<Int32, TItemType> GenerateTypes()
		{
			var result = new Dictionary<Int32, TItemType>();
			foreach (var mainType in Objects)
			{
				// Two item types with the same full index make Add throw ArgumentException during
				// the first access to Types.
				foreach (var itemType in mainType.ItemTypes)
					result.Add(itemType.Index, itemType);
			}
			return result;
		}
	}
}
