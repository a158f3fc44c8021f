/*
 * Model object during dependency loading that can save its depends and return its direct link.
 */
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.Interfaces.Model
{
	public interface IDependLoadModelObject : IModelObject
	{
		/// <summary>Сохраняет зависимости объекта в модель</summary>
		void SaveDepends();

		DirectLink GetDirectLink();
	}
}
