using System;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.Interfaces.Model
{
	/// <summary>
	/// Модель в процессе загрузки зависимостей
	/// </summary>
	public interface IDependLoadModel<THolderContext>
	{
		ITreeItem<String> Tree { get; }

		Boolean LoadModeEnabled { get; set; }

		TimeSpan LoadDependsTime { get; set; }

		IDependLoadModelObject GetObject(ITreeItem<String> item);

		/// <summary>Возвращает объект по ссылке или null, если ссылка никуда не ведет</summary>
		IDependLoadModelObject GetObjectByLink(Int32 linkId);

		/// <summary>Возвращает ссылку на найденный объект; для ненайденного - ссылку в никуда, если <paramref name="always"/></summary>
		DirectLink GetDirectLink(SearchLevels levels, Boolean always);
	}
}
