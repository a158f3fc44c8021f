using Quest.Schema.Common.Interfaces.Tree;

namespace Quest.Schema.Common.Interfaces.Model
{
	public interface IModel
	{
		/// <summary>Корень дерева (уровень 0)</summary>
		ITreeItem<string> Tree { get; }

		/// <summary>Возвращает объект элемента дерева или null для null</summary>
		IModelObject GetObject(ITreeItem<string> item);
	}
}
