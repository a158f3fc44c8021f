using System;
using Quest.Shared.Dictionary;

namespace Quest.Schema.Common.Interfaces.Scripts
{
	/// <summary>
	/// Скрипт снимка схемы: в снимке его строки лежат в таблице с его именем
	/// </summary>
	public sealed class ScriptInfo : NamedIndex<Int32>
	{
		public ScriptInfo(Int32 index, String name)
			: base(index, name)
		{
		}
	}
}
