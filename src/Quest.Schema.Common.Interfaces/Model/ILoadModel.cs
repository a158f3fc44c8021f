using System;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.Interfaces.Model
{
	public interface ILoadModel<THolderContext>
	{
		THolderContext HolderContext { get; }

		ILoadModelObject GetObject(ITreeItem<String> item);

		/// <summary>Последний элемент, добавленный на уровень</summary>
		ITreeItem<String> GetCurrentByLevel(Byte level);
	}

	/// <summary>
	/// Модель в процессе загрузки объектов
	/// </summary>
	public interface ILoadModel<TDvsr, THolderContext> : ILoadModel<THolderContext>, IModel
	{
		TDvsr Divisor { get; }

		DateTime LoadedTime { get; set; }

		OptionsStorage Metadata { get; set; }

		Boolean Merged { get; set; }

		Boolean LoadModeEnabled { get; set; }

		TimeSpan LoadObjectsTime { get; set; }

		void AddLoadMessage(Message message);

		/// <summary>Добавляет элемент и его объект (со свойствами или без) и делает элемент текущим для его уровня</summary>
		ILoadModelObject Add(ITreeItem<String> parent, Int32 typeIndex, String name, PropertyValueCollection properties = null);

		ITreeItem<String> GetTreeItem(SearchLevels<String> levels);
	}
}
