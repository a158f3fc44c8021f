/*
 * Tests how a load manager turns a schema snapshot into a model tree, using script loaders,
 * per-type property load methods and parent searchers. Declare registers a script loader on a
 * TManager's context, and ByFields or UnderRoot supplies its parent searcher. Each test finishes
 * every declaration first, then calls Load on a snapshot built by TestPlatform.Snapshot. It checks
 * either the TestPlatform.Dump text of the result or the exception that Load throws. Declarations
 * are changed after Declare returns, such as a replaced name loader or a condition, so the
 * returned loader must be the same one held by the manager.
 */
using System;
using System.Linq;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers;
using Xunit;
using M = Quest.Schema.Common.ModelLoad.Load.Declarations.PropertyLoadMethods.LoadMethods<Quest.Schema.Common.ModelLoad.Tests.TD, Quest.Schema.Common.ModelLoad.Tests.TH, Quest.Schema.Common.ModelLoad.Tests.TF, Quest.Schema.Common.ModelLoad.Tests.TLC>;

namespace Quest.Schema.Common.ModelLoad.Tests
{
    // Load objects from a snapshot, with loaders declared per divisor.
    public class LoadObjectsTests : ScriptLoaderDeclarations<TD, TD, TH, TF, TLC>
    {
        /// <summary>
        /// Fetches the script's loader from the manager's script set and configures it in place.
        /// The id comes from TF.Id, the name from TF.Name and the object generator from the given
        /// type. The loader is returned so a test can replace any of these for that script.
        /// </summary>
        internal static CommonScriptLoader<TD, TD, TH, TF, TLC> Declare(TManager manager, ScriptInfo script, int order, TypeInfo type, ParentSearcher<TD, TH, TF, TLC> parent)
        {
            var loader = manager.Context.Scripts.GetCommonObject(script);
            loader.SetOrderIndex(order);
            loader.SetObjectLoaderGenerator(GetGenerator(type));
            loader.SetIdLoader(IdLoaders.FromField(TF.Id));
            loader.SetNameLoader(NameLoaders.FromField(TF.Name));
            loader.SetParentSearcher(parent);
            return loader;
        }

        /// <summary>
        /// Adds the fields in the order given to a searcher that looks for a parent of the given
        /// type, such as a table found by its parent_id value.
        /// </summary>
        internal static ParentSearcherByFields<TD, TH, TF, TLC> ByFields(TypeInfo type, params Field<int, TF>[] fields)
        {
            var searcher = new ParentSearcherByFields<TD, TH, TF, TLC>(type);
            foreach (var field in fields)
                searcher.Add(field);
            return searcher;
        }

        /// <summary>
        /// A searcher for tree level 0; in the dumps these objects sit one space in, directly under
        /// the root item named "test".
        /// </summary>
        internal static ParentSearcherByTreeLevel<TD, TH, TF, TLC> UnderRoot()
        {
            return new ParentSearcherByTreeLevel<TD, TH, TF, TLC>(0);
        }

        // The platform's own load method: a negative size breaks the table once its script is loaded.
        private static PropertyValue<int> SizeOrBroken(DataReader<TF> reader, TLC context, ScriptInfo script)
        {
            // The id is read now from the current row and captured by the lambda. The size is
            // still returned, so the property keeps its negative value until the deferred action
            // breaks the object.
            var size = reader.GetValue(TF.Size);
            if (size < 0)
            {
                var id = reader.GetValue(TF.Id);
                context.AddAfterScriptLoad(c => c.AddBrokenObject(c.GetObjectById(T.Table.Index, id), new Message("negative size")));
            }
            return new PropertyValue<int>(size);
        }

        [Fact]
        public void CreateInstanceLoadsScriptsInOrderUnderTheirParents()
        {
            // Scripts run by order index, so Schemas (1), Tables (2) and Columns (3) each find
            // their parents already loaded, even though they are declared in the reverse order.
            var manager = new TManager();
            var columns = Declare(manager, S.Columns, 3, T.Column, ByFields(T.TableOrView, TF.ParentId));
            // Columns get an empty id loader and take their names from the id field, so they
            // appear as "1" and "2" in the dump.
            columns.SetIdLoader(IdLoaders.Empty);
            columns.SetNameLoader(NameLoaders.FromId(TF.Id));
            Declare(manager, S.Tables, 2, T.Table, ByFields(T.Schema, TF.ParentId));
            Declare(manager, S.Schemas, 1, T.Schema, UnderRoot());
            var table = manager.Context.Types.GetCommonObject(T.Table);
            // Table declares Size and Note, so both need a method; Column declares only Kind.
            table.SetMethod(P.Size, SizeOrBroken);
            table.SetMethod(P.Note, M.Get(TF.Note));
            manager.Context.Types.GetCommonObject(T.Column).SetMethod(P.Kind, M.Get(TF.Kind));
            // Table C has size -1, so it is broken and left out of the tree, together with column
            // 3 whose parent is C. A null note or kind adds no property, which is why B and column
            // 2 show no Note or Kind.
            var snapshot = TestPlatform.Snapshot(TD.V1,
                "Columns", "id,parent_id,kind", new object[] { 1, 10, "int", 2, 10, null, 3, 12, "int" },
                "Tables", "id,parent_id,name,size,note", new object[] { 10, 1, "A", 5, "n", 11, 2, "B", 7, null, 12, 2, "C", -1, null },
                "Schemas", "id,name", new object[] { 1, "dbo", 2, "app" });
            var callback = new RecordingCallBack();
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            var model = manager.Load(callback, false, snapshot);

            Assert.Equal("test(4000)\n dbo(8000)\n  A(C000)[Note=n,Size=5]\n   1(10000)[Kind=int]\n   2(10000)\n app(8000)\n  B(C000)[Size=7]\n",
                TestPlatform.Dump(model, model.Tree));
            // Three scripts give one progress report each: 100/3 truncates to 33, 200/3 to 66,
            // then 100.
            Assert.Equal(new[] { 33, 66, 100 }, callback.Percents);
            // LoadedTime comes from the DataCreated value that TestPlatform.Snapshot writes into
            // the snapshot header.
            Assert.Equal(TestPlatform.Created, model.LoadedTime);
            Assert.Same(snapshot.Metadata, model.Metadata);
            // The stopwatch starts before Load, so the elapsed time it reports is an upper bound
            // for the measured object-load time.
            Assert.InRange(model.LoadObjectsTime, TimeSpan.FromTicks(1), stopwatch.Elapsed);
            Assert.False(model.LoadModeEnabled);
            Assert.Equal("negative size", model.LoadMessages.Single().Id);
            // PreProcessBrokenObject is called for the broken table C only; it records the name.
            Assert.Equal(new[] { "C" }, manager.Context.PreProcessed);
        }

        [Fact]
        public void ScriptsLoadMethodsAndOrderIndexesApplyToTheirDivisorsOnly()
        {
            // Every script here creates Table objects under the root, so only order indexes,
            // conditions and ignoring decide what the two dumps contain.
            var manager = new TManager();
            Declare(manager, S.Schemas, 1, T.Table, UnderRoot());
            var extra = Declare(manager, S.Extra, 2, T.Table, UnderRoot());
            // For V2 only, Extra's order index becomes 0, so it loads before Schemas (1); for V1
            // it keeps 2.
            extra.SetOrderIndex(TD.OnlyV2, 0);
            Declare(manager, S.Views, 3, T.Table, UnderRoot()).Condition = TD.OnlyV1;
            Declare(manager, S.Columns, 4, T.Table, UnderRoot());
            // GetIgnoredScripts returns this list, so the Columns script is skipped and no
            // "ignored" object appears.
            manager.Context.Ignored.Add(S.Columns);
            var table = manager.Context.Types.GetCommonObject(T.Table);
            table.SetMethod(P.Size, M.Get(TF.Size));
            table.SetMethod(TD.OnlyV1, P.Note, M.Get(TF.Note));
            // For V2, Note gets M.Custom, and the V2 dump shows no Note at all; Size is loaded the
            // same way for both divisors.
            table.SetMethod(TD.OnlyV2, P.Note, M.Custom<string>);
            // The rows are the same for both divisors; only the Version written into the header
            // differs, and TLoaderContext.GetLoadDivisor chooses V1 or V2 from it.
            Func<TD, Quest.Schema.Common.Interfaces.Snapshot.SchemaSnapshot> snapshot = d => TestPlatform.Snapshot(d,
                "Schemas", "id,name,size,note", new object[] { 1, "first", 1, "x" },
                "Extra", "id,name,size,note", new object[] { 2, "extra", 2, "y" },
                "Views", "id,name,size,note", new object[] { 3, "view", 3, "z" },
                "Columns", "id,name,size,note", new object[] { 4, "ignored", 4, "w" });

            // One manager serves both loads, so the per-divisor declarations are selected anew on
            // each Load.
            var v1 = manager.Load(null, false, snapshot(TD.V1));
            var v2 = manager.Load(null, false, snapshot(TD.V2));

            Assert.Equal("test(4000)\n first(C000)[Note=x,Size=1]\n extra(C000)[Note=y,Size=2]\n view(C000)[Note=z,Size=3]\n", TestPlatform.Dump(v1, v1.Tree));
            Assert.Equal("test(4000)\n extra(C000)[Size=2]\n first(C000)[Size=1]\n", TestPlatform.Dump(v2, v2.Tree));
        }

        [Fact]
        public void AnAbortedCallBackStopsTheLoad()
        {
            var manager = new TManager();
            Declare(manager, S.Schemas, 1, T.Schema, UnderRoot());

            // The callback reports aborted from the start, so the load is expected to add no
            // objects below the root.
            var model = manager.Load(new RecordingCallBack { Aborted = true }, false, TestPlatform.Snapshot(TD.V1, "Schemas", "id,name", new object[] { 1, "dbo" }));

            Assert.Empty(model.Tree.Children);
        }

        [Fact]
        public void PropertiesLeftWithoutLoadMethodAreAllNamedWithTheirTypes()
        {
            var manager = new TManager();
            Declare(manager, S.Tables, 1, T.Table, UnderRoot());
            // Table has a method for Size but none for Note, and Column is registered with no
            // method. The snapshot holds no tables, so the failure comes from the declarations
            // alone.
            manager.Context.Types.GetCommonObject(T.Table).SetMethod(P.Size, M.Get(TF.Size));
            manager.Context.Types.GetCommonObject(T.Column);

            var error = Assert.Throws<ApplicationException>(() => manager.Load(null, false, TestPlatform.Snapshot(TD.V1)));

            Assert.Contains("Table:Property Note. Not filled property's load method found", error.Message);
            Assert.Contains("Column:Property Kind. Not filled property's load method found", error.Message);
        }

        [Fact]
        public void TheEmptyNameLoaderFailsItsScript()
        {
            var manager = new TManager();
            // The name loader is replaced after Declare, so the failure is tied to this script.
            // The expected outer message names the script, and the inner one names the cause.
            Declare(manager, S.Schemas, 1, T.Schema, UnderRoot()).SetNameLoader(NameLoaders.Empty);

            var error = Assert.Throws<ApplicationException>(() => manager.Load(null, false, TestPlatform.Snapshot(TD.V1, "Schemas", "id,name", new object[] { 1, "dbo" })));

            Assert.Equal("Problem with load Schemas", error.Message);
            Assert.Equal("Try get name from empty name loader", error.InnerException.Message);
        }

        [Fact]
        public void CommonObjectLoaderIsRefusedForATypeWithExtension()
        {
            var manager = new TManager();
            // T.Index declares extensions in NewIndex, so the test expects Load to refuse a plain
            // CommonObjectLoader generator with an ArgumentException.
            Declare(manager, S.Indexes, 1, T.Index, UnderRoot()).SetObjectLoaderGenerator(GetCommonGenerator<CommonObjectLoader<TD, TD, TH, TF, TLC>>(T.Index));

            var error = Assert.Throws<ArgumentException>(() => manager.Load(null, false, TestPlatform.Snapshot(TD.V1)));

            Assert.StartsWith("Try use wrong object loader. CommonObjectLoaderWithExtension must be used", error.Message);
        }
    }
}
