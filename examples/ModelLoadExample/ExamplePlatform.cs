/*
 * Defines the example platform's fixed vocabulary: the platform id, the Version header option, the
 * two version divisors, the property and type descriptors, the script ids and the snapshot column
 * fields. These static instances are shared by reference across the load contexts, the
 * declarations and Program. The divisor maps any version number to one of its two instances, and
 * each type lists the properties it carries.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Shared;

namespace ModelLoadExample
{
	/// <summary>The example platform: its versions, types, scripts and fields.</summary>
	public static class ExamplePlatform
	{
		public static readonly ProviderPlatforms Platform = new ProviderPlatforms("Example");

		/// <summary>The snapshot header's platform version.</summary>
		public static readonly Option Version = new Option(OptionGroups.Snapshot.Header, "Version", 1);
	}

	public sealed class ExampleDivisor : Divisor
	{
		/// <summary>
		/// The constructor is private, so these are the only two instances and Get is the only way
		/// to obtain one.
		/// </summary>
		public static readonly ExampleDivisor V1 = new ExampleDivisor(1);
		public static readonly ExampleDivisor V2 = new ExampleDivisor(2);

		private ExampleDivisor(Int32 version)
		{
			Version = version;
		}

		/// <summary>
		/// Set only in the constructor, so a divisor's version never changes after creation.
		/// </summary>
		public Int32 Version { get; private set; }

		public static ExampleDivisor Get(Int32 version)
		{
			// Any version of 2 or more maps to V2 and everything else, including 0 and negatives,
			// maps to V1; for example 5 gives V2 and 0 gives V1.
			return version >= 2 ? V2 : V1;
		}
	}

	/// <summary>
	/// Adds nothing to its base; it is the holder context type argument used throughout the
	/// example's generics.
	/// </summary>
	public sealed class ExampleHolderContext : PropertyHolderContextBase
	{
	}

	public static class ExampleProperties
	{
		/// <summary>
		/// Each property is typed by its value: Inherits holds the SearchLevels that LoadInherits
		/// builds, and Nullable holds a Boolean.
		/// </summary>
		public static readonly PropertyInfo<String> Comment = new PropertyInfo<String>("Comment");
		public static readonly PropertyInfo<SearchLevels<String>> Inherits = new PropertyInfo<SearchLevels<String>>("Inherits");
		public static readonly PropertyInfo<String> DataType = new PropertyInfo<String>("DataType");
		public static readonly PropertyInfo<Boolean> Nullable = new PropertyInfo<Boolean>("Nullable");
		public static readonly PropertyInfo<String> Body = new PropertyInfo<String>("Body");
	}

	public static class ExampleTypes
	{
		/// <summary>
		/// Program masks an item's TypeIndex with TypeInfo.MainTypeMask and uses the result to look
		/// up these types by index.
		/// </summary>
		public static readonly TypeInfo Database = new TypeInfo(0x4000, "Database");
		public static readonly TypeInfo Schema = new TypeInfo(0x8000, "Schema");
		public static readonly TypeInfo Table = new TypeInfo(0xC000, "Table", ExampleProperties.Comment, ExampleProperties.Inherits);
		public static readonly TypeInfo Column = new TypeInfo(0x10000, "Column", ExampleProperties.DataType, ExampleProperties.Nullable);
		public static readonly TypeInfo View = new TypeInfo(0x14000, "View", ExampleProperties.Comment, ExampleProperties.Body);
		/// <summary>
		/// Both declaration methods iterate All, and Program hands it to the SchemaService, so a
		/// new type must be added here too.
		/// </summary>
		public static readonly TypeInfo[] All = { Database, Schema, Table, Column, View };
	}

	public static class ExampleScripts
	{
		/// <summary>
		/// Script ids 1 to 4 match the order indexes that ExampleDeclarations assigns to the same
		/// scripts.
		/// </summary>
		public static readonly ScriptInfo Schemas = new ScriptInfo(1, "Schemas");
		public static readonly ScriptInfo Tables = new ScriptInfo(2, "Tables");
		public static readonly ScriptInfo Columns = new ScriptInfo(3, "Columns");
		public static readonly ScriptInfo Views = new ScriptInfo(4, "Views");
	}

	/// <summary>The columns of the example's scripts.</summary>
	public sealed class ExampleFields : IFieldIndexes
	{
		/// <summary>
		/// Each field is keyed by its snapshot column name and typed by its value; the Int32 fields
		/// schema_id and table_id serve as parent keys in ParentById.
		/// </summary>
		public static readonly Field<Int32, ExampleFields> Id = new Field<Int32, ExampleFields>("id");
		public static readonly Field<Int32, ExampleFields> SchemaId = new Field<Int32, ExampleFields>("schema_id");
		public static readonly Field<Int32, ExampleFields> TableId = new Field<Int32, ExampleFields>("table_id");
		public static readonly Field<String, ExampleFields> Name = new Field<String, ExampleFields>("name");
		public static readonly Field<String, ExampleFields> Comment = new Field<String, ExampleFields>("comment");
		public static readonly Field<String, ExampleFields> ParentSchema = new Field<String, ExampleFields>("parent_schema");
		public static readonly Field<String, ExampleFields> ParentTable = new Field<String, ExampleFields>("parent_table");
		public static readonly Field<String, ExampleFields> DataType = new Field<String, ExampleFields>("data_type");
		public static readonly Field<Boolean, ExampleFields> Nullable = new Field<Boolean, ExampleFields>("nullable");
		public static readonly Field<String, ExampleFields> Body = new Field<String, ExampleFields>("body");
	}
}
