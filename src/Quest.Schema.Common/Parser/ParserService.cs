using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Parser;

namespace Quest.Schema.Common.Parser
{
	/// <summary>
	/// Разбор SQL платформы. Платформа регистрирует свою реализацию
	/// </summary>
	public abstract class ParserService : GlobalService
	{
		/// <summary>Имена объектов, на которые ссылается текст</summary>
		public abstract IEnumerable<QName> GetObjectIdentifiers(String text);

		/// <summary>Приводит имя объекта в его теле к одному из имен <paramref name="names"/></summary>
		public abstract String NormalizeBodyName(Divisor divisor, String body, List<List<String>> names, Boolean ignoreCase);
	}
}
