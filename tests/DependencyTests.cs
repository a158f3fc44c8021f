/*
 * Tests for loading dependencies. A manager is declared with schemas, tables, columns and views
 * read from an in-memory snapshot, with load methods for the reference properties. Each test then
 * sets depend methods on the manager's Depends declarations, loads, and renders every object's
 * depends above (what it uses) and under (what uses it) as text. Two tests check the errors for a
 * reference property with no depend method and for an invalid depend type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.ModelLoad.Dependencies;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.BodyParsers;
using Xunit;
using M = Quest.Schema.Common.ModelLoad.Load.Declarations.PropertyLoadMethods.LoadMethods<Quest.Schema.Common.ModelLoad.Tests.TD, Quest.Schema.Common.ModelLoad.Tests.TH, Quest.Schema.Common.ModelLoad.Tests.TF, Quest.Schema.Common.ModelLoad.Tests.TLC>;
using DM = Quest.Schema.Common.ModelLoad.Dependencies.DependMethods<Quest.Schema.Common.ModelLoad.Tests.TH, Quest.Schema.Common.ModelLoad.Tests.TDLC>;

namespace Quest.Schema.Common.ModelLoad.Tests
{
    // Loading dependencies.
    public class DependencyTests
    {
        /// <summary>
        /// A body parser bound to the test platform, used as the depend method for view bodies.
        /// </summary>
        public sealed class TBodyParser : BodyParser<TH, TDLC>
        {
            public TBodyParser() : base(TestPlatform.Platform) { }
        }

        // "schema.table[.column]" as search levels.
        private static SearchLevels<string> Path(string path)
        {
            // Types are taken by position, so the first name is a schema, the second a table and
            // the third a column.
            var types = new[] { T.Schema.Index, T.Table.Index, T.Column.Index };
            var names = path.Split('.');
            var levels = new SearchLevels<string>(names.Length, 1);
            for (var i = 0; i < names.Length; i++)
                levels.Add(new SearchLevel<string>(names[i], types[i]));
            return levels;
        }

        private static PropertyValue<SearchLevels<string>> LoadRef(DataReader<TF> reader, TLC context, ScriptInfo script)
        {
            // A null field gives a null property value, not an empty path.
            return reader.IsNull(TF.Ref) ? null : new PropertyValue<SearchLevels<string>>(Path(reader.GetValue(TF.Ref)));
        }

        private static PropertyValue<List<SearchLevels<string>>> LoadRefs(DataReader<TF> reader, TLC context, ScriptInfo script)
        {
            // The list of references is read from the kind field and split on ';'. For example,
            // "dbo.B;dbo.A.c;dbo.Missing" gives three paths.
            return reader.IsNull(TF.Kind) ? null : new PropertyValue<List<SearchLevels<string>>>(reader.GetValue(TF.Kind).Split(';').Select(Path).ToList());
        }

        private static TManager Declare()
        {
            var manager = new TManager();
            // Schemas sit under the root; tables, columns and views find their parent by
            // parent_id.
            LoadObjectsTests.Declare(manager, S.Schemas, 1, T.Schema, LoadObjectsTests.UnderRoot());
            LoadObjectsTests.Declare(manager, S.Tables, 2, T.Table, LoadObjectsTests.ByFields(T.Schema, TF.ParentId));
            LoadObjectsTests.Declare(manager, S.Columns, 3, T.Column, LoadObjectsTests.ByFields(T.Table, TF.ParentId));
            LoadObjectsTests.Declare(manager, S.Views, 4, T.View, LoadObjectsTests.ByFields(T.Schema, TF.ParentId));
            // The Extra script also loads views, but places them under tables, so W goes under
            // table B.
            LoadObjectsTests.Declare(manager, S.Extra, 5, T.View, LoadObjectsTests.ByFields(T.Table, TF.ParentId));
            var table = manager.Context.Types.GetCommonObject(T.Table);
            table.SetMethod(P.Size, M.Custom<int>);
            table.SetMethod(P.Note, M.Custom<string>);
            manager.Context.Types.GetCommonObject(T.Column).SetMethod(P.Kind, M.Custom<string>);
            var view = manager.Context.Types.GetCommonObject(T.View);
            // Views load their body, a single reference and a reference list; these are the
            // properties that need depend methods.
            view.SetMethod(P.Body, M.Get(TF.Body));
            view.SetMethod(P.Ref, LoadRef);
            view.SetMethod(P.Refs, LoadRefs);
            return manager;
        }

        private static Quest.Schema.Common.Model.SingleModel<TD, TH> Load(TManager manager, RecordingCallBack callback = null)
        {
            // V's body and single reference both name dbo.A. Its list names B, column A.c and an
            // object that does not exist. W refers to dbo.B.
            return manager.Load(callback, true, TestPlatform.Snapshot(TD.V1,
                "Schemas", "id,name", new object[] { 1, "dbo", 2, "app" },
                "Tables", "id,parent_id,name", new object[] { 10, 1, "A", 11, 1, "B" },
                "Columns", "id,parent_id,name", new object[] { 20, 10, "c" },
                "Views", "id,parent_id,name,body,ref,kind", new object[] { 30, 1, "V", "SELECT * FROM dbo.A", "dbo.A", "dbo.B;dbo.A.c;dbo.Missing" },
                "Extra", "id,parent_id,name,ref", new object[] { 31, 11, "W", "dbo.B" }));
        }

        // Each object's depends as "name: uses a,b(broken) / used by c".
        private static string Depends(IModel model, ITreeItem<string> item)
        {
            // Each depend is shown as its link path plus its flags; an unresolved depend is marked
            // broken.
            var depends = model.GetObject(item).Depends;
            var above = string.Join(",", depends.Above.Select(d => d.Link + (d.Type.IsBroken ? "(broken)" : "") + ":" + d.Type.Flags));
            var under = string.Join(",", depends.Under.Select(d => d.Link + ":" + d.Type.Flags));
            // An object with no depends contributes no line. The output then recurses depth-first
            // through the children.
            var line = above.Length + under.Length == 0 ? "" : item.Name + ": uses " + above + " / used by " + under + "\n";
            return line + string.Concat(item.Children.Select(c => Depends(model, c)));
        }

        [Fact]
        public void CreateInstanceWithLoadDependsTurnsReferencesAndBodiesIntoDependsAboveAndUnder()
        {
            var manager = Declare();
            var view = manager.Depends.GetCommonObject(T.View);
            // The body parser resolves names only to objects of the table type.
            view.SetMethod(P.Body, new TBodyParser().ParseBody);
            view.SetBodyIndexes(T.Table.Index);
            // The single reference is parsed with flags 5 and the list with flags 3, leaving out
            // system objects.
            view.SetMethod(P.Ref, DM.ParseSearchLevels(5u, P.Ref));
            view.SetMethod(P.Refs, DM.ParseListOfSearchLevelsWithoutSystem(3u, P.Refs));
            // Tables are filled without their children.
            manager.Depends.GetCommonObject(T.Table).SetFillMethod(ItemDependMethods<TH, TDLC>.FillWithoutChildren);
            var callback = new RecordingCallBack();

            var model = Load(manager, callback);

            // A appears twice with different flags because V reaches it by two properties.
            // dbo.Missing resolves to no object and is kept as a broken depend of V only.
            Assert.Equal("A: uses  / used by dbo.V:11,dbo.V:2069\n"
                + "B: uses  / used by dbo.V:2067\n"
                + "V: uses dbo.A:11,dbo.A:2069,dbo.B:2067,dbo.Missing(broken):2067 / used by \n", Depends(model, model.Tree));
            // Progress is reported through the callback up to 100.
            Assert.Equal(100, callback.Percents.Last());
            Assert.True(model.LoadDependsTime > TimeSpan.Zero);
        }

        [Fact]
        public void AnObjectThatUsesItselfHasTheDependAboveAndUnder()
        {
            var manager = Declare();
            var view = manager.Depends.GetCommonObject(T.View);
            view.SetMethod(P.Body, new TBodyParser().ParseBody);
            // Body names resolve to views here, so V's own name in its body resolves to V itself.
            view.SetBodyIndexes(T.View.Index);
            // Empty methods make the two reference properties add no depends.
            view.SetMethod(P.Ref, DM.Empty<SearchLevels<string>>);
            view.SetMethod(P.Refs, DM.Empty<List<SearchLevels<string>>>);

            var model = manager.Load(null, true, TestPlatform.Snapshot(TD.V1,
                "Schemas", "id,name", new object[] { 1, "dbo" },
                "Views", "id,parent_id,name,body", new object[] { 30, 1, "V", "SELECT * FROM dbo.V" }));

            // A self-reference shows up on both sides of the same object.
            Assert.Equal("V: uses dbo.V:11 / used by dbo.V:11\n", Depends(model, model.Tree));
        }

        [Fact]
        public void AReferencePropertyWithoutDependMethodFailsTheDependSet()
        {
            var manager = Declare();

            // With no depend methods set, the view's reference properties make the load throw.
            var error = Assert.Throws<ApplicationException>(() => Load(manager));

            Assert.Equal("Not filled property's depend method found", error.Message);
        }

        [Fact]
        public void ADependTypeNeedsFlagsFiveOrThree()
        {
            // Flags 4 are rejected when the method is created, before any load.
            var error = Assert.Throws<ApplicationException>(() => DM.ParseSearchLevels(4u, P.Ref));

            Assert.Equal("Depend type doesn't set", error.Message);
        }
    }
}
