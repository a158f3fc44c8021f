using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.ModelLoad.Declarations;
using Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;
using Xunit;
using M = Quest.Schema.Common.ModelLoad.Load.Declarations.PropertyLoadMethods.LoadMethods<Quest.Schema.Common.ModelLoad.Tests.TD, Quest.Schema.Common.ModelLoad.Tests.TH, Quest.Schema.Common.ModelLoad.Tests.TF, Quest.Schema.Common.ModelLoad.Tests.TLC>;

namespace Quest.Schema.Common.ModelLoad.Tests
{
    // The object loader variants.
    public class ObjectLoaderVariantTests : ScriptLoaderDeclarations<TD, TD, TH, TF, TLC>
    {
        // The platform's multiline loader: the kinds of consecutive rows of one table become its note.
        public class KindsLoader : ObjectLoaderMultilinePropertyBase<string, TD, TD, TH, TF, TLC>
        {
            /// <summary>
            /// Each row of the Extra script gives one kind; the base class collects them per object
            /// before FillObjectMultiLineProperties runs.
            /// </summary>
            protected override string LoadValue(ParentSearchContext parentContext, DataReader<TF> reader, TLC context, ScriptInfo scriptInfo)
            {
                return reader.GetValue(TF.Kind);
            }

            protected override void FillObjectMultiLineProperties(ILoadModelObject obj, List<string> list, DataReader<TF> reader, TLC context, ScriptInfo script)
            {
                // Kinds are joined in row order, so rows "x" then "y" give "x,y". This replaces
                // any Note the Tables script loaded.
                obj.Properties[P.Note] = new PropertyValue<string>(string.Join(",", list));
            }
        }

        // A platform's multiline loader that skips the rows of an object that isn't there.
        public sealed class SkippingKindsLoader : KindsLoader
        {
            /// <summary>
            /// An empty body means rows whose object is not found are skipped. The base behaviour,
            /// used by KindsLoader, fails the script instead.
            /// </summary>
            protected override void HandlingNullObject(DataReader<TF> reader, TLC context, ScriptInfo scriptInfo)
            {
            }
        }

        /// <summary>
        /// Two scripts share this setup. Tables loads directly under the root, with Size and Note
        /// read from the row.
        /// </summary>
        private static TManager WithTables()
        {
            var manager = new TManager();
            LoadObjectsTests.Declare(manager, S.Tables, 1, T.Table, LoadObjectsTests.UnderRoot());
            var table = manager.Context.Types.GetCommonObject(T.Table);
            table.SetMethod(P.Size, M.Get(TF.Size));
            table.SetMethod(P.Note, M.Get(TF.Note));
            return manager;
        }

        private static SchemaSnapshot Tables(params object[] more)
        {
            // These base rows are always present: table 10 "A" (size 1, note "a") and table 11 "B"
            // (size 2, note "b"). Extra tables are appended as further name, header, values
            // triples.
            var tables = new List<object> { "Tables", "id,name,size,note", new object[] { 10, "A", 1, "a", 11, "B", 2, "b" } };
            tables.AddRange(more);
            return TestPlatform.Snapshot(TD.V1, tables.ToArray());
        }

        private static string Load(TManager manager, SchemaSnapshot snapshot)
        {
            // Passes no callback and does not load dependencies.
            var model = manager.Load(null, false, snapshot);
            return TestPlatform.Dump(model, model.Tree);
        }

        [Fact]
        public void ExtensionTypesTakeTheirIdFromExtraExtensionAndExtensionPropertiesWithTheirItemTypesProperties()
        {
            var manager = new TManager();
            LoadObjectsTests.Declare(manager, S.Indexes, 1, T.Index, LoadObjectsTests.UnderRoot());
            // The Extra script adds extension 2 to every row it loads.
            LoadObjectsTests.Declare(manager, S.Extra, 2, T.Index, LoadObjectsTests.UnderRoot()).SetExtraExtension(2);
            var index = manager.Context.Types.GetCommonObject(T.Index);
            index.SetMethod(P.Unique, M.Get(TF.Unique));
            // Note is read from the row for extensions 0, 2 and 3. For extension 1 it uses a
            // custom method, and Fill is defined only there.
            index.SetMethod(P.Note, M.Get(TF.Note), 0, 2, 3);
            index.SetMethod(P.Note, M.Custom<string>, 1);
            index.SetMethod(P.Fill, M.Get(TF.Size), 1);

            var tree = Load(manager, TestPlatform.Snapshot(TD.V1,
                "Indexes", "id,name,unique,note,size", new object[] { 1, "plain", 0, "p", 5, 2, "unique", 1, "u", 6 },
                "Extra", "id,name,unique,note,size", new object[] { 3, "extra", 1, "e", 7 }));

            // The dump shows Unique=1 giving extension 1, so "unique" is 0x14001. For "extra",
            // Unique=1 combined with the script's extension 2 gives 0x14003. "unique" gets no Note
            // from its row because extension 1 takes Note from the custom method.
            Assert.Equal("test(4000)\n plain(14000)[Note=p]\n unique(14001)[Fill=6]\n extra(14003)[Note=e]\n", tree);
        }

        [Fact]
        public void TheWithExtensionLoaderIsRefusedForATypeWithoutExtension()
        {
            var manager = WithTables();
            // T.Table has no extensions, so the extension-aware loader is refused when the load
            // runs, not when it is set.
            manager.Context.Scripts.GetCommonObject(S.Tables).SetObjectLoaderGenerator(GetCommonGenerator<CommonObjectLoaderWithExtension<TD, TD, TH, TF, TLC>>(T.Table));

            var error = Assert.Throws<ArgumentException>(() => Load(manager, Tables()));

            Assert.StartsWith("Try use wrong object loader. CommonObjectLoader must be used", error.Message);
        }

        [Fact]
        public void AMultiTypeScriptPicksTheLoaderOfEachRowsType()
        {
            var manager = WithTables();
            var tables = manager.Context.Scripts.GetCommonObject(S.Tables);
            tables.IsMultiType = true;
            tables.SetObjectLoaderGenerator(GetGenerator(T.View));
            // The row type is chosen per row: a null body means Table, anything else means View. T
            // is typed C000 and V is typed 18000.
            tables.SetGetTypeMethod((reader, context) => reader.IsNull(TF.Body) ? T.Table : T.View);
            var view = manager.Context.Types.GetCommonObject(T.View);
            view.SetMethod(P.Body, M.Get(TF.Body));
            view.SetMethod(P.Ref, M.Custom<Quest.Schema.Common.Interfaces.Tree.Search.SearchLevels<string>>);
            view.SetMethod(P.Refs, M.Custom<List<Quest.Schema.Common.Interfaces.Tree.Search.SearchLevels<string>>>);

            var tree = Load(manager, TestPlatform.Snapshot(TD.V1, "Tables", "id,name,size,note,body", new object[] { 1, "T", 3, null, null, 2, "V", 4, null, "SELECT" }));

            Assert.Equal("test(4000)\n T(C000)[Size=3]\n V(18000)[Body=SELECT]\n", tree);
        }

        [Fact]
        public void ThePropertiesLoaderAddsItsPropertiesToObjectsFoundByTheParentSearcher()
        {
            var manager = WithTables();
            // Extra rows find an existing table by matching their id against TF.Id, so row 11
            // reaches "B". No new object is created.
            var extra = LoadObjectsTests.Declare(manager, S.Extra, 2, T.Table, LoadObjectsTests.ByFields(T.Table, TF.Id));
            // Only Note is loaded from Extra, so size 99 is ignored and B keeps Size=2.
            extra.SetObjectLoaderGenerator(GetPropertiesGenerator(P.Note));

            var tree = Load(manager, Tables("Extra", "id,size,note", new object[] { 11, 99, "changed" }));

            Assert.Equal("test(4000)\n A(C000)[Note=a,Size=1]\n B(C000)[Note=changed,Size=2]\n", tree);
        }

        [Fact]
        public void AMultilineLoaderGathersConsecutiveRowsOfOneObject()
        {
            var manager = WithTables();
            LoadObjectsTests.Declare(manager, S.Extra, 2, T.Table, LoadObjectsTests.ByFields(T.Table, TF.ParentId)).SetObjectLoaderGenerator(GetGenerator<KindsLoader>());

            // Consecutive rows for parent 10 ("x", "y") go to A as one list. Row 11 ("z") starts
            // B's list.
            var tree = Load(manager, Tables("Extra", "parent_id,kind", new object[] { 10, "x", 10, "y", 11, "z" }));

            Assert.Equal("test(4000)\n A(C000)[Note=x,y,Size=1]\n B(C000)[Note=z,Size=2]\n", tree);
        }

        [Fact]
        public void AMultilineRowWithoutItsObjectFailsTheScript()
        {
            var manager = WithTables();
            LoadObjectsTests.Declare(manager, S.Extra, 2, T.Table, LoadObjectsTests.ByFields(T.Table, TF.ParentId)).SetObjectLoaderGenerator(GetGenerator<KindsLoader>());

            // Table 12 does not exist, so the script fails. The loader's own message is the inner
            // exception of the ApplicationException.
            var error = Assert.Throws<ApplicationException>(() => Load(manager, Tables("Extra", "parent_id,kind", new object[] { 10, "x", 12, "y" })));

            Assert.Equal("Fail found object for fill multiline properties", error.InnerException.Message);
        }

        [Fact]
        public void SkippedRowsOfAMissingObjectAreNotGivenToTheNextObject()
        {
            var manager = WithTables();
            LoadObjectsTests.Declare(manager, S.Extra, 2, T.Table, LoadObjectsTests.ByFields(T.Table, TF.ParentId)).SetObjectLoaderGenerator(GetGenerator<SkippingKindsLoader>());

            // Rows for missing tables 12 and 13 are dropped, not added to A or B. A gets only "y"
            // and B only "w".
            var tree = Load(manager, Tables("Extra", "parent_id,kind", new object[] { 12, "x", 10, "y", 13, "z", 11, "w" }));

            Assert.Equal("test(4000)\n A(C000)[Note=y,Size=1]\n B(C000)[Note=w,Size=2]\n", tree);
        }

        [Fact]
        public void TheEmptyLoadGeneratorLoadsNothing()
        {
            var manager = WithTables();
            manager.Context.Scripts.GetCommonObject(S.Tables).SetObjectLoaderGenerator(EmptyLoadGenerator);

            // Only the root remains, so the Tables rows produce no objects.
            Assert.Equal("test(4000)\n", Load(manager, Tables()));
        }

        [Fact]
        public void LoadedPropertiesIncludeOrExcludeTheListedOnes()
        {
            var manager = WithTables();
            // Tables loads only Size, so A and B lose their Note.
            manager.Context.Scripts.GetCommonObject(S.Tables).SetObjectLoaderGenerator(GetGenerator(T.Table, LoadedPropertyTypes.Include, P.Size));
            // Extra loads everything except Size, so C keeps only Note=c.
            LoadObjectsTests.Declare(manager, S.Extra, 2, T.Table, LoadObjectsTests.UnderRoot())
                .SetObjectLoaderGenerator(GetCommonGenerator<CommonObjectLoader<TD, TD, TH, TF, TLC>>(T.Table, LoadedPropertyTypes.Exclude, P.Size));

            var tree = Load(manager, Tables("Extra", "id,name,size,note", new object[] { 12, "C", 3, "c" }));

            Assert.Equal("test(4000)\n A(C000)[Size=1]\n B(C000)[Size=2]\n C(C000)[Note=c]\n", tree);
        }
    }
}
