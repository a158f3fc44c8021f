using System;

namespace Quest.Schema.Common.Interfaces.Messaging
{
	public static class CommonMessages
	{
		public static class SourcesLoader
		{
			/// <summary>Не удалось прочитать зависимости из тела объекта</summary>
			public const String BodyReadDependenciesFailed = "BodyReadDependenciesFailed";
		}
	}
}
