/*
 * Identifies a platform by a required name, which ToString also returns; instances have no value
 * equality, so platforms with the same name are distinct.
 */
using System;
using System.Diagnostics;

namespace Quest.Shared
{
	/// <summary>
	/// Идентифицирует платформу (поставщика схемы), для которой регистрируются глобальные сервисы
	/// </summary>
	public sealed class ProviderPlatforms
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_name;

		public ProviderPlatforms(String name)
		{
			if (ReferenceEquals(name, null))
				throw new ArgumentNullException("name");
			m_name = name;
		}

		public String Name
		{
			[DebuggerStepThrough]
			get { return m_name; }
		}

		public override String ToString()
		{
			return m_name;
		}
	}
}
