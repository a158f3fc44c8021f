namespace Quest.Schema.Common.Interfaces.Model
{
	public interface ILoadModelObject : IModelObject
	{
		/// <summary>Сохраняет свойства объекта в модель</summary>
		void SaveProperties();
	}
}
