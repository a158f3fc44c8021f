using System.Collections.Generic;

namespace Quest.Schema.Common.Interfaces.Tree
{
	public interface ITreeItemCollection<T> : IEnumerable<ITreeItem<T>>
	{
		/// <summary>Возвращает копию списка дочерних элементов</summary>
		IList<ITreeItem<T>> GetRealChildrenItems();
	}
}
