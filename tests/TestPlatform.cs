/*
 * A small platform for the load tests, made of two divisors, a field catalog, properties, types
 * and scripts, plus the contexts and the manager that tie them together. Tests fill
 * TManager.Context's Types and Scripts generators, then call Load or CreateInstance.
 * GetLoadDivisor picks the divisor from the Version option that Snapshot writes into each header.
 * GenerateLoadContext builds a new SingleModel and TLC for each load, using whatever ParentClasses
 * holds at that moment. TestPlatform's static constructor registers the schema and parser services
 * for Platform before any of its members are used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Parser;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.ModelLoad;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders;
using Quest.Schema.Common.ModelLoad.Dependencies;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers.ParentClasses;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;
using Quest.Schema.Common.Parser;
using Quest.Schema.Common.Snapshot.Structure;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Shared;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad.Tests
{
    // The tests' own small platform: its divisors, types, scripts, fields, contexts and services.
    public sealed class TD : Divisor
    {
        /// <summary>
        /// The constructor is private, so V1 and V2 are the only divisors; Version tells them
        /// apart.
        /// </summary>
        public static readonly TD V1 = new TD(1), V2 = new TD(2);
        /// <summary>
        /// Conditions tested against Version; the tests pass them to SetMethod, SetOrderIndex and a
        /// script's Condition.
        /// </summary>
        public static readonly Condition<TD> OnlyV1 = new Condition<TD>(d => d.Version == 1), OnlyV2 = new Condition<TD>(d => d.Version == 2);
        private TD(int version) { Version = version; }
        public int Version { get; private set; }
    }

    public sealed class TH : PropertyHolderContextBase
    {
    }

    /// <summary>
    /// The field names are the column names used in the snapshot tables, so a row's value is read
    /// by matching the column header.
    /// </summary>
    public sealed class TF : IFieldIndexes, IFieldIndexesWithClass<TF>
    {
        public static readonly Field<int, TF> Id = new Field<int, TF>("id"), ParentId = new Field<int, TF>("parent_id"), Size = new Field<int, TF>("size");
        public static readonly Field<int, TF> Class = new Field<int, TF>("obj_class"), MinorId = new Field<int, TF>("minor_id"), Unique = new Field<int, TF>("unique");
        public static readonly Field<string, TF> Name = new Field<string, TF>("name"), Note = new Field<string, TF>("note"), Kind = new Field<string, TF>("kind");
        public static readonly Field<string, TF> ParentName = new Field<string, TF>("parent_name"), Ref = new Field<string, TF>("ref"), Body = new Field<string, TF>("body");
        /// <summary>
        /// These return the static fields, so an instance of TF can serve as the field set for the
        /// object-class searcher.
        /// </summary>
        public Field<int, TF> obj_class { get { return Class; } }
        public Field<int, TF> parent_id { get { return ParentId; } }
        public Field<int, TF> minor_id { get { return MinorId; } }
    }

    public static class P
    {
        public static readonly PropertyInfo<int> Size = new PropertyInfo<int>("Size");
        public static readonly PropertyInfo<string> Note = new PropertyInfo<string>("Note"), Kind = new PropertyInfo<string>("Kind"), Body = new PropertyInfo<string>("Body");
        public static readonly PropertyInfo<int> Unique = new PropertyInfo<int>("Unique", true), Fill = new PropertyInfo<int>("Fill");
        public static readonly PropertyInfo<SearchLevels<string>> Ref = new PropertyInfo<SearchLevels<string>>("Ref");
        public static readonly PropertyInfo<List<SearchLevels<string>>> Refs = new PropertyInfo<List<SearchLevels<string>>>("Refs");
    }

    public static class T
    {
        /// <summary>
        /// Type indexes are multiples of 0x4000. Dump prints them in hex without the prefix, so
        /// 0xC000 appears as C000.
        /// </summary>
        public static readonly TypeInfo Root = new TypeInfo(0x4000, "Root"), Schema = new TypeInfo(0x8000, "Schema");
        /// <summary>
        /// The properties listed for a type are the ones that must each get a load method before
        /// Load succeeds.
        /// </summary>
        public static readonly TypeInfo Table = new TypeInfo(0xC000, "Table", P.Size, P.Note);
        public static readonly TypeInfo Column = new TypeInfo(0x10000, "Column", P.Kind);
        public static readonly TypeInfo Index = NewIndex();
        public static readonly TypeInfo View = new TypeInfo(0x18000, "View", P.Body, P.Ref, P.Refs);
        /// <summary>
        /// Groups the Table and View indexes, so a column searched under TableOrView can find a
        /// parent of either type.
        /// </summary>
        public static readonly TypeInfo TableOrView = new TypeInfo(0x1C000, "TableOrView", new TypeGroup(0xC000, 0x18000));
        /// <summary>
        /// Feeds both the SchemaService registration and the TManager Depends generator, one entry
        /// per type.
        /// </summary>
        public static readonly TypeInfo[] All = { Root, Schema, Table, Column, Index, View, TableOrView };

        private static TypeInfo NewIndex()
        {
            var index = new TypeInfo(0x14000, "Index", P.Unique, P.Note);
            // Extension 1 carries Fill, while 2 and 3 add no properties.
            index.AddExtension(1, P.Fill);
            index.AddExtension(2);
            index.AddExtension(3);
            return index;
        }
    }

    public static class S
    {
        /// <summary>
        /// A script's name must equal the snapshot table name holding its rows, such as "Schemas".
        /// </summary>
        public static readonly ScriptInfo Schemas = new ScriptInfo(1, "Schemas"), Tables = new ScriptInfo(2, "Tables"), Columns = new ScriptInfo(3, "Columns");
        public static readonly ScriptInfo Indexes = new ScriptInfo(4, "Indexes"), Views = new ScriptInfo(5, "Views"), Extra = new ScriptInfo(6, "Extra");
    }

    public sealed class TLC : LoadContext<TD, TH>
    {
        public TLC(ILoadModel<TD, TH> model, OptionsStorage options, ParentClassInfoDictionary parentClasses)
            : base(TestPlatform.Platform, model, options)
        {
            // May be null, and then ParentClasses falls back to the base context's dictionary.
            m_parentClasses = parentClasses;
        }

        private readonly ParentClassInfoDictionary m_parentClasses;

        public override ParentClassInfoDictionary ParentClasses
        {
            get { return m_parentClasses ?? base.ParentClasses; }
        }

        protected override List<List<string>> GetNormalizeBodyNames(SearchLevels<string> levels)
        {
            // Builds one name list from the levels in order; for example levels dbo then V give
            // ["dbo", "V"]. That is the names[0] that TParserService.NormalizeBodyName joins with
            // dots.
            return new List<List<string>> { levels.Select(l => l.Name).ToList() };
        }
    }

    public sealed class TLoaderContext : LoaderContext<TD, TD, TD, TH, TF, TLC>
    {
        /// <summary>
        /// Built in the constructor over Types, so script loaders see the property methods that
        /// tests add to Types later.
        /// </summary>
        public readonly ScriptLoaderSetGenerator<TD, TD, TH, TF, TLC> Scripts;
        public readonly PropertyLoaderTypeSetGenerator<TD, TD, TH, TF, TLC> Types = new PropertyLoaderTypeSetGenerator<TD, TD, TH, TF, TLC>();
        public readonly List<ScriptInfo> Ignored = new List<ScriptInfo>();
        /// <summary>
        /// Names of broken objects in the order they were handed to PreProcessBrokenObject.
        /// </summary>
        public readonly List<string> PreProcessed = new List<string>();
        /// <summary>
        /// Read each time GenerateLoadContext runs, so a test must set it before calling Load.
        /// </summary>
        public ParentClassInfoDictionary ParentClasses;

        public TLoaderContext()
        {
            // Root and Schema are registered up front; they declare no properties, so they need no
            // methods.
            Scripts = new ScriptLoaderSetGenerator<TD, TD, TH, TF, TLC>(new ScriptLoaderContext<TD, TD, TH, TF, TLC>(Types));
            Types.GetCommonObject(T.Root);
            Types.GetCommonObject(T.Schema);
        }

        /// <summary>
        /// A header Version of 2 gives V2; any other value gives V1.
        /// </summary>
        public override TD GetLoadDivisor(SchemaSnapshot snapshot) { return snapshot.Metadata.Get<int>(TestPlatform.Version) == 2 ? TD.V2 : TD.V1; }
        public override ScriptLoaderSet<TD, TD, TH, TF, TLC> GetSet(TD divisor) { return Scripts.GetSet(divisor); }
        public override void LoadMainObjects(TD loadDivisor, SchemaSnapshot snapshot, TLC context) { }
        /// <summary>
        /// Returns the live list, so scripts added after construction are still ignored.
        /// </summary>
        public override List<ScriptInfo> GetIgnoredScripts(TLC context) { return Ignored; }
        public override void PreProcessBrokenObject(ITreeItem<string> brokenObject, TLC context) { PreProcessed.Add(brokenObject.Name); }

        public override TLC GenerateLoadContext(TD loadDivisor, FriendlyName friendlyName, OptionsStorage options)
        {
            // The divisor is passed twice, once for each divisor slot of SingleModel. The root
            // takes T.Root's index, and friendlyName becomes the root's name in dumps.
            return new TLC(new SingleModel<TD, TD, TH>(loadDivisor, loadDivisor, new TH(), T.Root.Index, friendlyName), options, ParentClasses);
        }
    }

    public sealed class TDLC : DependLoadContext<TH, TDLC>
    {
        public TDLC(IDependLoadModel<TH> model, PropertySet<Dependencies.Declarations.Types.ItemType<TH, TDLC>, IProperty<TH, TDLC>, PropertyDeclarationCollection<IProperty<TH, TDLC>, TH>> set)
            : base(model, set)
        {
        }

        // Columns are the system objects of the tests' platform.
        public override bool ObjectIsSystem(int typeIndex) { return (typeIndex & TypeInfo.MainTypeMask) == T.Column.Index; }

        /// <summary>
        /// Resolves a two-part name as schema then object of the given type in the model's tree;
        /// only Parts[0] and Parts[1] are used.
        /// </summary>
        public override ITreeItem<string> ResolveQName(QName name, int typeIndex)
        {
            return ((ILoadModel<TD, TH>)Model).GetTreeItem(TestPlatform.Levels(name.Parts[0], name.Parts[1], typeIndex));
        }
    }

    public sealed class TManager : ModelLoadManager<TD, TD, TD, TH, TF, TLC, TDLC>
    {
        public readonly TLoaderContext Context = new TLoaderContext();
        /// <summary>
        /// The depend-method declarations per type; tests reach them through GetCommonObject, for
        /// example to give View's Ref a method.
        /// </summary>
        public readonly PropertySetGenerator<TD, Dependencies.Declarations.Types.CommonMainType<TD, TH, TDLC>, CommonItemType<TD, TH, TDLC>, Dependencies.Declarations.Types.ItemType<TH, TDLC>,
            ICommonPropertyBase<TD, IProperty<TH, TDLC>, TH, NullContext>, IProperty<TH, TDLC>, PropertyDeclarationCollection<IProperty<TH, TDLC>, TH>, NullContext> Depends =
            new PropertySetGenerator<TD, Dependencies.Declarations.Types.CommonMainType<TD, TH, TDLC>, CommonItemType<TD, TH, TDLC>, Dependencies.Declarations.Types.ItemType<TH, TDLC>,
            ICommonPropertyBase<TD, IProperty<TH, TDLC>, TH, NullContext>, IProperty<TH, TDLC>, PropertyDeclarationCollection<IProperty<TH, TDLC>, TH>, NullContext>(new NullContext());

        public TManager()
        {
            // Every type in T.All gets a common object in Depends, so a depend set exists for each
            // type.
            foreach (var type in T.All)
                Depends.GetCommonObject(type);
        }

        public override ProviderPlatforms Platform { get { return TestPlatform.Platform; } }
        public override LoaderContext<TD, TD, TD, TH, TF, TLC> LoaderContext { get { return Context; } }
        /// <summary>
        /// Uses the set chosen by the model's DependDivisor, so depend declarations follow the
        /// divisor of the loaded model.
        /// </summary>
        public override TDLC GetDependContext(SingleModel<TD, TD, TH> model) { return new TDLC(model, Depends.GetSet(model.DependDivisor)); }

        /// <summary>
        /// A helper that loads into a new model named "test". The snapshots all go to one
        /// CreateInstance call, with LoadDepends set from the flag.
        /// </summary>
        public SingleModel<TD, TH> Load(ICallBack callback, bool loadDepends, params SchemaSnapshot[] snapshots)
        {
            var options = new OptionsStorage(OptionGroups.Model.Load);
            options.Set(CommonOptions.Model.Load.LoadDepends, loadDepends);
            return CreateInstance(callback, new FriendlyName("test"), snapshots, null, options);
        }
    }

    // Names after FROM; a name that is "fail" makes the parser throw.
    public sealed class TParserService : ParserService
    {
        public override IEnumerable<QName> GetObjectIdentifiers(string text)
        {
            // Splits on single spaces and takes the word after each "FROM", split on dots. "SELECT
            // * FROM dbo.T" yields the parts dbo and T. A trailing "FROM" yields nothing because i
            // + 1 must stay within bounds.
            var words = text.Split(' ');
            for (var i = 0; i + 1 < words.Length; i++)
                if (words[i] == "FROM")
                    yield return new QName(words[i + 1].Split('.'));
        }

        public override string NormalizeBodyName(Divisor divisor, string body, List<List<string>> names, bool ignoreCase)
        {
            // The check looks at the whole body text, so "fail" anywhere in it throws.
            if (body.Contains("fail"))
                throw new InvalidOperationException("unparsable");
            // Upper-cases the first dotted name wherever it occurs; for example names[0] = [dbo,
            // t] turns "FROM dbo.t" into "FROM DBO.T".
            return body.Replace(string.Join(".", names[0]), string.Join(".", names[0]).ToUpperInvariant());
        }
    }

    public sealed class RecordingCallBack : ICallBack
    {
        /// <summary>
        /// Each percent reported by the load, in order; a load of three scripts gives 33, 66, 100.
        /// </summary>
        public readonly List<int> Percents = new List<int>();
        public bool Aborted;
        /// <summary>
        /// Backed by the settable Aborted field, so a test can start the load already aborted.
        /// </summary>
        public bool IsAborted { get { return Aborted; } }
        public void BeginProcess() { }
        public void SendPercentCallBack(int percent) { Percents.Add(percent); }
        public void EndProcess() { }
    }

    public static class TestPlatform
    {
        public static readonly ProviderPlatforms Platform = new ProviderPlatforms("Tests");
        /// <summary>
        /// A header option with default 1. GetLoadDivisor reads it, and Snapshot sets it from the
        /// divisor.
        /// </summary>
        public static readonly Option Version = new Option(OptionGroups.Snapshot.Header, "Version", 1);
        /// <summary>
        /// Written as DataCreated into every snapshot header, so tests can compare a model's
        /// LoadedTime to it.
        /// </summary>
        public static readonly DateTime Created = new DateTime(2026, 1, 2, 3, 4, 5);

        static TestPlatform()
        {
            GlobalServices.Register(Platform, new SchemaService(T.All));
            GlobalServices.Register(Platform, new TParserService());
        }

        // A snapshot of the divisor's version: each table is "Script", "col1,col2", then the rows' values in order.
        public static SchemaSnapshot Snapshot(TD divisor, params object[] tables)
        {
            var data = new DataSet();
            // Reads the arguments three at a time: table name, comma-separated columns, then the
            // flat value array.
            for (var t = 0; t < tables.Length; t += 3)
            {
                var table = data.Tables.Add((string)tables[t]);
                var columns = ((string)tables[t + 1]).Split(',');
                foreach (var column in columns)
                    table.Columns.Add(column, typeof(object));
                var values = (object[])tables[t + 2];
                // Cuts the values into rows of the column count; "id,name" with {1, "dbo", 2,
                // "app"} gives rows (1, dbo) and (2, app). A null value becomes DBNull.Value,
                // which the loaders treat as a missing value.
                for (var i = 0; i < values.Length; i += columns.Length)
                    table.Rows.Add(values.Skip(i).Take(columns.Length).Select(v => v ?? DBNull.Value).ToArray());
            }
            var metadata = new OptionsStorage(OptionGroups.Snapshot.Header);
            metadata.Set(Version, divisor.Version);
            metadata.Set(CommonOptions.Snapshot.Header.DataCreated, Created);
            return new SchemaSnapshot(data, metadata);
        }

        public static SearchLevels<string> Levels(string schema, string name, int type)
        {
            // Two levels, schema first, then the named object with the caller's type index.
            var levels = new SearchLevels<string>(2, 1);
            levels.Add(new SearchLevel<string>(schema, T.Schema.Index));
            levels.Add(new SearchLevel<string>(name, type));
            return levels;
        }

        // The tree below the item as "name(type)[prop=value,...]{children}" lines, one per object, indented by level.
        public static string Dump(IModel model, ITreeItem<string> item, string indent = "")
        {
            var obj = model.GetObject(item);
            // Properties are sorted by name, so Note comes before Size. With none, the bracket
            // part is left out, as in "dbo(8000)".
            var props = string.Join(",", obj.Properties.OrderBy(p => p.Key.Name).Select(p => p.Key.Name + "=" + p.Value));
            var line = indent + item.Name + "(" + item.TypeIndex.ToString("X") + ")" + (props.Length > 0 ? "[" + props + "]" : "") + "\n";
            // Each child is dumped recursively, one more space in, in the tree's own child order.
            return line + string.Concat(item.Children.Select(c => Dump(model, c, indent + " ")));
        }
    }
}
