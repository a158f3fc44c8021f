using System;
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.Interfaces.Tree
{
	/// <summary>
	/// Элемент дерева модели
	/// </summary>
	public interface ITreeItem<T>
	{
		T Name { get; }

		Int32 TypeIndex { get; }

		ITreeItemCollection<T> Children { get; }

		DirectLink GetDirectLink();

		/// <summary>Убирает элемент из его родителя</summary>
		void Remove();
	}
}
