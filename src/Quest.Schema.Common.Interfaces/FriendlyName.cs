/*
 * Wraps a model's display name as an immutable, non-null string.
 */
using System;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces
{
	/// <summary>
	/// Имя модели для пользователя
	/// </summary>
	public sealed class FriendlyName
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_name;

		public FriendlyName(String name)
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
			// Returns the stored name unchanged, so formatting a FriendlyName prints the plain
			// name.
			return m_name;
		}
	}
}
