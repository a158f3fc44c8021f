/*
 * Reads a script table's rows one at a time: Read moves to the next row, and the field methods
 * then read that row's columns by field name.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.Interfaces.Snapshot.Data
{
	/// <summary>
	/// Читает строки скрипта по порядку
	/// </summary>
	public sealed class DataReader<TFieldIndexes> : IDisposable where TFieldIndexes : IFieldIndexes
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DataTable m_table;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Int32 m_position;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DataRow m_row;

		public DataReader(DataTable table)
		{
			if (ReferenceEquals(table, null))
				throw new ArgumentNullException("table");
			m_table = table;
		}

		public Boolean Read()
		{
			// Past the last row the current row becomes null and the position stops growing, so
			// every further call returns false.
			m_row = m_position < m_table.Rows.Count ? m_table.Rows[m_position++] : null;
			return !ReferenceEquals(m_row, null);
		}

		/// <summary>Значение поля null (в том числе когда в таблице скрипта нет столбца поля)</summary>
		public Boolean IsNull<T>(Field<T, TFieldIndexes> field)
		{
			// The column is checked first, so a missing column reports null without touching the
			// row.
			return !m_table.Columns.Contains(field.Name) || m_row.IsNull(field.Name);
		}

		public T GetValue<T>(Field<T, TFieldIndexes> field)
		{
			var value = m_row[field.Name];
			if (value is T)
				return (T)value;
			if (value == DBNull.Value)
				return default(T);
			// Any other type is converted, e.g. an Int64 cell read through an Int32 field; a
			// DBNull cell yields default(T) instead.
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		public void Dispose()
		{
			m_row = null;
			// Moving the position to the end makes any later Read return false; the table itself
			// is left as it is.
			m_position = m_table.Rows.Count;
		}
	}
}
