using System;
using System.Data;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.Interfaces.Snapshot
{
	/// <summary>
	/// Снимок схемы: таблица строк на каждый скрипт (по имени скрипта) и метаданные снимка
	/// </summary>
	public sealed class SchemaSnapshot
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DataSet m_data;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly OptionsStorage m_metadata;

		public SchemaSnapshot(DataSet data, OptionsStorage metadata)
		{
			if (ReferenceEquals(data, null))
				throw new ArgumentNullException("data");
			if (ReferenceEquals(metadata, null))
				throw new ArgumentNullException("metadata");
			m_data = data;
			m_metadata = metadata;
		}

		public OptionsStorage Metadata
		{
			[DebuggerStepThrough]
			get { return m_metadata; }
		}

		/// <summary>
		/// Читает строки скрипта; скрипт без таблицы в снимке - скрипт без строк
		/// </summary>
		public DataReader<TFieldIndexes> GetReader<TFieldIndexes>(ScriptInfo script) where TFieldIndexes : IFieldIndexes
		{
			return new DataReader<TFieldIndexes>(m_data.Tables[script.Name] ?? new DataTable(script.Name));
		}
	}
}
