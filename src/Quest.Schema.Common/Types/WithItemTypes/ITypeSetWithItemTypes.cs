using System;

namespace Quest.Schema.Common.Types.WithItemTypes
{
	public interface ITypeSetWithItemTypes<TMainType, TItemType>
	{
		/// <summary>Тип элемента по полному индексу типа объекта</summary>
		TItemType this[Int32 typeIndex] { get; }
	}
}
