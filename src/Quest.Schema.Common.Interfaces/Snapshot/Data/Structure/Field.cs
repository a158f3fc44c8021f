using System;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Snapshot.Data.Structure
{
	/// <summary>
	/// Поле скрипта со значениями типа <typeparamref name="T"/>: столбец с именем поля
	/// </summary>
	public sealed class Field<T, TFieldIndexes> where TFieldIndexes : IFieldIndexes
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_name;

		public Field(String name)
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
