using System;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.Snapshot.Structure
{
	/// <summary>
	/// Поля скрипта, по которым родитель ищется по классу объекта
	/// </summary>
	public interface IFieldIndexesWithClass<TFieldIndexes> where TFieldIndexes : IFieldIndexes
	{
		/// <summary>
		/// These three fields are the columns a script must expose when its parent is found through
		/// the object's class.
		/// </summary>
		Field<Int32, TFieldIndexes> obj_class { get; }

		Field<Int32, TFieldIndexes> parent_id { get; }

		Field<Int32, TFieldIndexes> minor_id { get; }
	}
}
