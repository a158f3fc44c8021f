/*
 * Tests of the load context's services against a model whose root is named "db". They cover
 * finding objects by type and ids, by alias and by type group; keeping parent ids by type and id
 * array; normalizing a body or keeping it trimmed with a load message; and running only the
 * extra-object methods that match the divisor.
 */
using System;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ExtraObjects;
using Xunit;

namespace Quest.Schema.Common.ModelLoad.Tests
{
    // The load context's services, as a platform's loaders call them.
    public class LoadContextTests
    {
        /// <summary>
        /// TD.V1 is used for both divisor parameters of the model.
        /// </summary>
        private readonly SingleModel<TD, TD, TH> m_model = new SingleModel<TD, TD, TH>(TD.V1, TD.V1, new TH(), T.Root.Index, new FriendlyName("db"));
        private readonly TLC m_context;

        public LoadContextTests()
        {
            m_context = new TLC(m_model, new OptionsStorage(OptionGroups.Model.Load), null);
        }

        [Fact]
        public void ObjectsAreFoundByTypeIdsAliasesAndTypeGroups()
        {
            var schema = m_model.Add(m_model.Tree, T.Schema.Index, "dbo").Item;
            var view = m_model.Add(schema, T.View.Index, "V").Item;
            m_context.AddObjectToIdDictionary(schema, 1);
            // The view is registered under two ids, and below it also as a table alias with id 9.
            m_context.AddObjectToIdDictionary(view, 1, 2);
            m_context.AddAliasToIdDictionary(view, T.Table.Index, new[] { 9 });

            Assert.Same(schema, m_context.GetObjectById(T.Schema.Index, 1));
            // A type index with the extra bits 3 still finds the view registered under the plain
            // view index.
            Assert.Same(view, m_context.GetObjectById(T.View.Index | 3, 1, 2));
            Assert.Same(view, m_context.GetObjectById(T.Table, 9));
            // The table-or-view group finds the view by both its index and its type object.
            Assert.Same(view, m_context.GetObjectById(T.TableOrView.Index, 1, 2));
            Assert.Same(view, m_context.GetObjectById(T.TableOrView, 1, 2));
            // The view was registered with two ids, so one id alone does not find it; nor does the
            // column type.
            Assert.Null(m_context.GetObjectById(T.View.Index, 1));
            Assert.Null(m_context.GetObjectById(T.Column.Index, 1, 2));
        }

        [Fact]
        public void ParentIdsAreKeptByTypeAndIds()
        {
            // The child key is the column type with ids { 10, 3 }. Removing the last id gives the
            // parent's ids, { 10 }.
            var ids = new[] { 10 }.AddToEnd(3);
            m_context.AddParentId(new KeyId(T.Table.Index, ids.RemoveFromEnd()), T.Column.Index, ids);

            var parent = m_context.GetParentId(T.Column.Index, 10, 3);

            Assert.Equal(T.Table.Index, parent.Type);
            Assert.Equal(new[] { 10 }, parent.Ids);
            // A different last id finds no parent.
            Assert.Null(m_context.GetParentId(T.Column.Index, 10, 4));
        }

        [Fact]
        public void ABodyIsNormalizedByTheParserOrKeptTrimmedWithAMessage()
        {
            var levels = TestPlatform.Levels("dbo", "v", T.View.Index);

            // The test parser returns an upper-cased, trimmed body.
            Assert.Equal("SELECT DBO.V", m_context.NormalizeBody(" SELECT dbo.v ", levels));
            // A body the parser does not normalize comes back trimmed, and exactly one load
            // message naming the search levels is recorded.
            Assert.Equal("fail dbo.v", m_context.NormalizeBody(" fail dbo.v\n", levels));
            var message = m_model.LoadMessages.Single();
            Assert.Equal(CommonMessages.SourcesLoader.BodyReadDependenciesFailed, message.Id);
            Assert.Same(levels, message.Arguments[CommonMsgArguments.Obj]);
        }

        [Fact]
        public void ExtraObjectsFillersRunTheMethodsOfTheDivisor()
        {
            var filler = new ExtraObjectsFiller<TD, TD, TH, TLC>(new Quest.Schema.Common.Interfaces.Declarations.Condition<TD>(d => true));
            filler.AddMethod(TD.OnlyV1, c => c.Model.Add(c.Model.Tree, T.Schema.Index, "v1"));
            filler.AddMethod(TD.OnlyV2, c => c.Model.Add(c.Model.Tree, T.Schema.Index, "v2"));

            // Only the method whose divisor matches V1 runs, so only "v1" is added under the root.
            filler.Load(TD.V1, m_context);

            Assert.Equal("v1", m_model.Tree.Children.Single().Name);
            // A null divisor or a null context is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => filler.Load(null, m_context));
            Assert.Throws<ArgumentNullException>(() => filler.Load(TD.V1, null));
        }
    }
}
