using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree;

namespace Quest.Schema.Common.Interfaces.Model
{
	/// <summary>
	/// Объект модели за элементом дерева: его свойства и зависимости
	/// </summary>
	public interface IModelObject : IPropertyHolder
	{
		ITreeItem<string> Item { get; }

		ObjectDepends Depends { get; }
	}
}
