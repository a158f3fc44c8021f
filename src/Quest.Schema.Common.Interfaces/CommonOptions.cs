/*
 * Declares the shared options: LoadDepends in the model load group, off by default, and
 * DataCreated in the snapshot header group, which defaults to DateTime.MinValue; Program turns the
 * first on and sets the second from the snapshot file.
 */
using System;
using Quest.Schema.Common.Interfaces.Options;

namespace Quest.Schema.Common.Interfaces
{
	public static class CommonOptions
	{
		public static class Model
		{
			public static class Load
			{
				/// <summary>Загружать зависимости объектов</summary>
				public static readonly Option LoadDepends = new Option(OptionGroups.Model.Load, "LoadDepends", false);
			}
		}

		public static class Snapshot
		{
			public static class Header
			{
				/// <summary>Время создания снимка</summary>
				public static readonly Option DataCreated = new Option(OptionGroups.Snapshot.Header, "DataCreated", DateTime.MinValue);
			}
		}
	}
}
