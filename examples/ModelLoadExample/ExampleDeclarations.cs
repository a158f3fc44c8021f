/*
 * Declares, per platform version, how the example's snapshot rows become model objects and which
 * properties later give dependencies. Static fields initialize in text order, so the two
 * conditions exist before the script and dependency generators that read them are built. The
 * script set gives each script a type, an order index, id and name fields and a parent search, and
 * it attaches property load methods per type, some only under a version condition. The dependency
 * set marks table inheritance and view bodies as sources of links.
 */
using System;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.ModelLoad;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders;
using Quest.Schema.Common.ModelLoad.Dependencies;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers;
using Quest.Schema.Common.ModelLoad.Load.Declarations.PropertyLoadMethods;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;
using Quest.Schema.Common.Types.Properties.Common;
using D = ModelLoadExample.ExampleDivisor;
using H = ModelLoadExample.ExampleHolderContext;
using F = ModelLoadExample.ExampleFields;
using LC = ModelLoadExample.ExampleLoadContext;
using DLC = ModelLoadExample.ExampleDependLoadContext;

namespace ModelLoadExample
{
	/// <summary>The example platform's declarations: how each script loads, per version.</summary>
	public sealed class ExampleDeclarations : ScriptLoaderDeclarations<D, D, H, F, LC>
	{
		/// <summary>
		/// ExampleDivisor.Get yields only V1 or V2, so these two conditions split every divisor
		/// with no overlap: V1 satisfies only BeforeV2, V2 only SinceV2.
		/// </summary>
		public static readonly Condition<D> SinceV2 = new Condition<D>(d => d.Version >= 2);
		public static readonly Condition<D> BeforeV2 = new Condition<D>(d => d.Version < 2);

		/// <summary>
		/// Must stay below SinceV2 and BeforeV2: DeclareScripts reads them, and a field declared
		/// later would still be null when this runs.
		/// </summary>
		public static readonly ScriptLoaderSetGenerator<D, D, H, F, LC> Scripts = DeclareScripts();

		public static readonly PropertySetGenerator<D, Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.CommonMainType<D, H, DLC>, CommonItemType<D, H, DLC>,
			Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.ItemType<H, DLC>, ICommonPropertyBase<D, IProperty<H, DLC>, H, NullContext>, IProperty<H, DLC>,
			PropertyDeclarationCollection<IProperty<H, DLC>, H>, NullContext> Depends = DeclareDepends();

		private static ScriptLoaderSetGenerator<D, D, H, F, LC> DeclareScripts()
		{
			// Every type gets a GetCommonObject call before any method is set, so Database and
			// Schema, which have no load methods, are included too.
			var types = new PropertyLoaderTypeSetGenerator<D, D, H, F, LC>();
			foreach (var type in ExampleTypes.All)
				types.GetCommonObject(type);
			var table = types.GetCommonObject(ExampleTypes.Table);
			// Tables at version 2 or later read the comment field, and earlier versions use
			// LoadMethods.Custom<String>, so each divisor gets exactly one comment method.
			table.SetMethod(SinceV2, ExampleProperties.Comment, LoadMethods<D, H, F, LC>.Get(F.Comment));
			table.SetMethod(BeforeV2, ExampleProperties.Comment, LoadMethods<D, H, F, LC>.Custom<String>);
			// Inherits has no version condition and is read by LoadInherits below.
			table.SetMethod(ExampleProperties.Inherits, LoadInherits);
			var column = types.GetCommonObject(ExampleTypes.Column);
			column.SetMethod(ExampleProperties.DataType, LoadMethods<D, H, F, LC>.Get(F.DataType));
			column.SetMethod(ExampleProperties.Nullable, LoadMethods<D, H, F, LC>.Get(F.Nullable));
			var view = types.GetCommonObject(ExampleTypes.View);
			view.SetMethod(ExampleProperties.Comment, LoadMethods<D, H, F, LC>.Get(F.Comment));
			view.SetMethod(ExampleProperties.Body, LoadMethods<D, H, F, LC>.Get(F.Body));

			var scripts = new ScriptLoaderSetGenerator<D, D, H, F, LC>(new ScriptLoaderContext<D, D, H, F, LC>(types));
			var schemas = scripts.GetCommonObject(ExampleScripts.Schemas);
			// Order indexes 1 to 4 rank the scripts as schemas, tables, columns, views, which puts
			// each parent type's script before the scripts that search for it by id.
			schemas.SetOrderIndex(1);
			schemas.SetObjectLoaderGenerator(GetGenerator(ExampleTypes.Schema));
			schemas.SetIdLoader(IdLoaders.FromField(F.Id));
			schemas.SetNameLoader(NameLoaders.FromField(F.Name));
			schemas.SetParentSearcher(new ParentSearcherByTreeLevel<D, H, F, LC>(0));

			var tables = scripts.GetCommonObject(ExampleScripts.Tables);
			tables.SetOrderIndex(2);
			tables.SetObjectLoaderGenerator(GetGenerator(ExampleTypes.Table));
			tables.SetIdLoader(IdLoaders.FromField(F.Id));
			tables.SetNameLoader(NameLoaders.FromField(F.Name));
			tables.SetParentSearcher(ParentById(ExampleTypes.Schema, F.SchemaId));

			var columns = scripts.GetCommonObject(ExampleScripts.Columns);
			columns.SetOrderIndex(3);
			columns.SetObjectLoaderGenerator(GetGenerator(ExampleTypes.Column));
			// The column id loader takes both table_id and id, unlike the single-field ids of the
			// other scripts.
			columns.SetIdLoader(IdLoaders.FromField(F.TableId, F.Id));
			columns.SetNameLoader(NameLoaders.FromField(F.Name));
			columns.SetParentSearcher(ParentById(ExampleTypes.Table, F.TableId));

			var views = scripts.GetCommonObject(ExampleScripts.Views);
			// The Views script applies only when SinceV2 holds, so a V1 snapshot loads no views.
			views.Condition = SinceV2;
			views.SetOrderIndex(4);
			views.SetObjectLoaderGenerator(GetGenerator(ExampleTypes.View));
			views.SetIdLoader(IdLoaders.FromField(F.Id));
			views.SetNameLoader(NameLoaders.FromField(F.Name));
			views.SetParentSearcher(ParentById(ExampleTypes.Schema, F.SchemaId));
			return scripts;
		}

		private static PropertySetGenerator<D, Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.CommonMainType<D, H, DLC>, CommonItemType<D, H, DLC>,
			Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.ItemType<H, DLC>, ICommonPropertyBase<D, IProperty<H, DLC>, H, NullContext>, IProperty<H, DLC>,
			PropertyDeclarationCollection<IProperty<H, DLC>, H>, NullContext> DeclareDepends()
		{
			var depends = new PropertySetGenerator<D, Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.CommonMainType<D, H, DLC>, CommonItemType<D, H, DLC>,
				Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.ItemType<H, DLC>, ICommonPropertyBase<D, IProperty<H, DLC>, H, NullContext>, IProperty<H, DLC>,
				PropertyDeclarationCollection<IProperty<H, DLC>, H>, NullContext>(new NullContext());
			// As with the scripts, every type gets an entry before any dependency method is set.
			foreach (var type in ExampleTypes.All)
				depends.GetCommonObject(type);
			// Table inheritance becomes a dependency parsed from the search levels stored in the
			// Inherits property.
			depends.GetCommonObject(ExampleTypes.Table).SetMethod(ExampleProperties.Inherits, DependMethods<H, DLC>.ParseSearchLevels(5u, ExampleProperties.Inherits));
			var view = depends.GetCommonObject(ExampleTypes.View);
			// View bodies are parsed by a new ExampleBodyParser, and SetBodyIndexes is given only
			// the Table type index.
			view.SetMethod(ExampleProperties.Body, new ExampleBodyParser().ParseBody);
			view.SetBodyIndexes(ExampleTypes.Table.Index);
			return depends;
		}

		private static ParentSearcherByFields<D, H, F, LC> ParentById(Quest.Schema.Common.Interfaces.Types.TypeInfo type, Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<Int32, F> field)
		{
			// Finds the parent among objects of the given type by one Int32 field, for example a
			// table's schema by schema_id.
			var searcher = new ParentSearcherByFields<D, H, F, LC>(type);
			searcher.Add(field);
			return searcher;
		}

		/// <summary>The example's own load method: the table a table inherits, by schema and table name.</summary>
		private static PropertyValue<SearchLevels<String>> LoadInherits(DataReader<F> reader, LC context, ScriptInfo script)
		{
			// A null parent_table means the table inherits nothing, and the method returns null
			// rather than empty levels.
			if (reader.IsNull(F.ParentTable))
				return null;
			// Builds the same two-level shape as ResolveQName, so parent_schema "sales" with
			// parent_table "base" searches sales.base; parent_schema is used as read, with no dbo
			// default.
			var levels = new SearchLevels<String>(2, 1);
			levels.Add(new SearchLevel<String>(reader.GetValue(F.ParentSchema), ExampleTypes.Schema.Index));
			levels.Add(new SearchLevel<String>(reader.GetValue(F.ParentTable), ExampleTypes.Table.Index));
			return new PropertyValue<SearchLevels<String>>(levels);
		}
	}
}
