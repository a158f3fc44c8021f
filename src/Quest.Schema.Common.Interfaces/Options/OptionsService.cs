using System;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Options
{
	/// <summary>
	/// Опции платформы: значения, заданные платформой, выдаются по группам
	/// </summary>
	public class OptionsService : GlobalService
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly OptionsStorage m_values = new OptionsStorage();

		public void Set(Option option, Object value)
		{
			m_values.Set(option, value);
		}

		/// <summary>
		/// Возвращает новое хранилище группы со значениями, заданными для её опций
		/// </summary>
		public OptionsStorage GetOptions(OptionGroup group)
		{
			var result = new OptionsStorage(group);
			foreach (var value in m_values.Values)
			{
				if (ReferenceEquals(value.Key.Group, group))
					result.Set(value.Key, value.Value);
			}
			return result;
		}
	}
}
