/*
 * Tests parent searchers for a Columns script placed under fixed Schemas and Tables. In the fixed
 * data, schemas dbo(1) and app(2) hold tables A(10) and B(11). The object-class searcher reads
 * obj_class, parent_id and minor_id and looks each class up in the context's ParentClasses
 * dictionary. An unknown class fails the script. ByNames matches a schema name and a table name;
 * when no such parent is found, its override records the levels and returns the tree root.
 */
using System;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers.ParentClasses;
using Xunit;
using M = Quest.Schema.Common.ModelLoad.Load.Declarations.PropertyLoadMethods.LoadMethods<Quest.Schema.Common.ModelLoad.Tests.TD, Quest.Schema.Common.ModelLoad.Tests.TH, Quest.Schema.Common.ModelLoad.Tests.TF, Quest.Schema.Common.ModelLoad.Tests.TLC>;

namespace Quest.Schema.Common.ModelLoad.Tests
{
    // Finding parents.
    public class ParentSearcherTests
    {
        // The platform's granular searcher: a missing parent is recorded and the row goes under the root.
        public sealed class ByNames : ParentSearcherByFieldsGranular<TD, TH, TF, TLC>
        {
            /// <summary>
            /// The SearchLevels text of the last parent that was not found; for example "app.Z".
            /// </summary>
            public string Missed;

            public ByNames() : base(1)
            {
                // The parent_name value is matched at the schema level, then the note value at the
                // table level; for example ("app", "B") finds table B.
                Add(TF.ParentName, T.Schema.Index);
                Add(TF.Note, T.Table.Index);
            }

            protected override ITreeItem<string> HandleMissedGranularParent(SearchLevels<string> levels, TLC context)
            {
                Missed = levels.ToString();
                // Returning the model's root item places the orphaned row directly under the root,
                // as c2 shows in the dump.
                return context.Model.Tree;
            }
        }

        private static TManager WithSchemasAndTables()
        {
            var manager = new TManager();
            LoadObjectsTests.Declare(manager, S.Schemas, 1, T.Schema, LoadObjectsTests.UnderRoot());
            LoadObjectsTests.Declare(manager, S.Tables, 2, T.Table, LoadObjectsTests.ByFields(T.Schema, TF.ParentId));
            var table = manager.Context.Types.GetCommonObject(T.Table);
            table.SetMethod(P.Size, M.Get(TF.Size));
            table.SetMethod(P.Note, M.Custom<string>);
            // Column declares Kind, so it needs a method; otherwise Load fails for a missing
            // property method.
            manager.Context.Types.GetCommonObject(T.Column).SetMethod(P.Kind, M.Custom<string>);
            return manager;
        }

        /// <summary>
        /// columns[0] is the Columns header text and columns[1] the row values; everything else in
        /// the snapshot is fixed.
        /// </summary>
        private static string Load(TManager manager, params object[] columns)
        {
            var model = manager.Load(null, false, TestPlatform.Snapshot(TD.V1,
                "Schemas", "id,name", new object[] { 1, "dbo", 2, "app" },
                "Tables", "id,parent_id,name", new object[] { 10, 1, "A", 11, 2, "B" },
                "Columns", columns[0], columns[1]));
            return TestPlatform.Dump(model, model.Tree);
        }

        [Fact]
        public void ByObjectClassTheParentIsTheCurrentItemOfALevelOrAnObjectFoundById()
        {
            var manager = WithSchemasAndTables();
            // Class 1 maps to a ParentClassInfo built from the number 1, and class 2 to one built
            // from the Table type index. These are the only keys, so any other class is unknown.
            manager.Context.ParentClasses = new ParentClassInfoDictionary("classes") { { 1, new ParentClassInfo(1) }, { 2, new ParentClassInfo(new[] { T.Table.Index }) } };
            // A TF instance is passed because the searcher reads fields through the obj_class,
            // parent_id and minor_id properties.
            LoadObjectsTests.Declare(manager, S.Columns, 3, T.Column, new ParentSearcherByObjectClass<TD, TH, TF, TLC>(new TF()));

            // c1 has class 1 and null ids and lands under app. c2 has class 2 and parent_id 10, so
            // it lands under table A.
            var tree = Load(manager, "id,name,obj_class,parent_id,minor_id", new object[] { 1, "c1", 1, null, null, 2, "c2", 2, 10, 0 });

            Assert.Equal("test(4000)\n dbo(8000)\n  A(C000)\n   c2(10000)\n app(8000)\n  B(C000)\n  c1(10000)\n", tree);
        }

        [Fact]
        public void AnUnknownParentClassFailsTheScript()
        {
            var manager = WithSchemasAndTables();
            // The dictionary is set but empty, so class 7 below cannot be found. TLC uses it in
            // place of the base dictionary because it is not null.
            manager.Context.ParentClasses = new ParentClassInfoDictionary("classes");
            LoadObjectsTests.Declare(manager, S.Columns, 3, T.Column, new ParentSearcherByObjectClass<TD, TH, TF, TLC>(new TF()));

            var error = Assert.Throws<ApplicationException>(() => Load(manager, "id,name,obj_class,parent_id,minor_id", new object[] { 1, "c1", 7, 1, 0 }));

            Assert.Equal("Unknown parent class info found", error.InnerException.Message);
        }

        [Fact]
        public void GranularSearcherFindsTheParentByNamesAndHandsOnAMissingOne()
        {
            var manager = WithSchemasAndTables();
            var searcher = new ByNames();
            LoadObjectsTests.Declare(manager, S.Columns, 3, T.Column, searcher);

            // c1 names app.B, which exists; c2 names app.Z, which does not, so it goes to the root
            // and Missed becomes "app.Z".
            var tree = Load(manager, "id,name,parent_name,note", new object[] { 1, "c1", "app", "B", 2, "c2", "app", "Z" });

            Assert.Equal("test(4000)\n dbo(8000)\n  A(C000)\n app(8000)\n  B(C000)\n   c1(10000)\n c2(10000)\n", tree);
            Assert.Equal("app.Z", searcher.Missed);
        }
    }
}
