/*
 * Tests CreateInstance on an existing model, on several snapshots at once, and through a
 * ModelLoadService registered in GlobalServices. Schemas() builds a manager that puts Schemas
 * under the root and Tables under a schema found by parent_id. Snapshot() builds a V1 or V2
 * snapshot holding one schema with id 1, plus any table rows given. A merged model is expected to
 * be the same instance, with Merged set and the new objects appended. A divisor mismatch or an
 * option group other than Model.Load is expected to throw.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Model;
using Quest.Shared.Processing;
using Xunit;

namespace Quest.Schema.Common.ModelLoad.Tests
{
    // Merging into a model, and the service entry.
    public class MergeAndServiceTests
    {
        /// <summary>
        /// Forwards Create to its own manager. A null model passes through the cast, and then the
        /// manager builds a new model.
        /// </summary>
        public sealed class TService : ModelLoadService
        {
            public readonly TManager Manager = Schemas();

            public override ISingleModel Create(ICallBack callback, FriendlyName friendlyName, SchemaSnapshot[] snapshots, ISingleModel model, OptionsStorage options)
            {
                return Manager.CreateInstance(callback, friendlyName, snapshots, (SingleModel<TD, TD, TH>)model, options);
            }
        }

        private static TManager Schemas()
        {
            var manager = new TManager();
            LoadObjectsTests.Declare(manager, S.Schemas, 1, T.Schema, LoadObjectsTests.UnderRoot());
            LoadObjectsTests.Declare(manager, S.Tables, 2, T.Table, LoadObjectsTests.ByFields(T.Schema, TF.ParentId));
            var table = manager.Context.Types.GetCommonObject(T.Table);
            // Custom methods fill Size and Note without reading columns, so the table rows need
            // only id, parent_id and name, and the dumps show no properties.
            table.SetMethod(P.Size, Load.Declarations.PropertyLoadMethods.LoadMethods<TD, TH, TF, TLC>.Custom<int>);
            table.SetMethod(P.Note, Load.Declarations.PropertyLoadMethods.LoadMethods<TD, TH, TF, TLC>.Custom<string>);
            return manager;
        }

        private static SchemaSnapshot Snapshot(TD divisor, string schema, params object[] tables)
        {
            // The schema id is always 1, so table rows given with parent_id 1 go under this
            // schema, even when they come from another snapshot of the same load.
            return TestPlatform.Snapshot(divisor, "Schemas", "id,name", new object[] { 1, schema }, "Tables", "id,parent_id,name", tables);
        }

        private static OptionsStorage Options()
        {
            return new OptionsStorage(OptionGroups.Model.Load);
        }

        [Fact]
        public void CreateInstanceAddsASnapshotToAModelOfTheSameDivisor()
        {
            var manager = Schemas();
            var model = (SingleModel<TD, TD, TH>)manager.Load(null, false, Snapshot(TD.V1, "dbo"));

            // The existing V1 model is passed in, so the "app" schema from the second snapshot is
            // added to it. The test expects the same object back, not a copy.
            var merged = manager.CreateInstance(null, new FriendlyName("other"), new[] { Snapshot(TD.V1, "app") }, model, Options());

            Assert.Same(model, merged);
            Assert.True(merged.Merged);
            Assert.Equal("test(4000)\n dbo(8000)\n app(8000)\n", TestPlatform.Dump(merged, merged.Tree));
        }

        [Fact]
        public void AModelOfAnotherDivisorIsNotMerged()
        {
            var manager = Schemas();
            var model = (SingleModel<TD, TD, TH>)manager.Load(null, false, Snapshot(TD.V1, "dbo"));

            // The model was loaded as V1, while this snapshot's header says version 2, so it
            // resolves to V2.
            var error = Assert.Throws<ApplicationException>(() => manager.CreateInstance(null, new FriendlyName("other"), new[] { Snapshot(TD.V2, "app") }, model, Options()));

            Assert.Equal("Try merge model and snapshot with different divisors", error.Message);
        }

        [Fact]
        public void SeveralSnapshotsLoadIntoOneModelSharingTheirIds()
        {
            var manager = Schemas();

            // The second snapshot has only a Tables script. Its row (11, parent 1, "B") finds dbo,
            // which was loaded from the first snapshot, so both tables end up under one schema.
            var model = manager.Load(null, false, Snapshot(TD.V1, "dbo", 10, 1, "A"), TestPlatform.Snapshot(TD.V1, "Tables", "id,parent_id,name", new object[] { 11, 1, "B" }));

            Assert.True(model.Merged);
            Assert.Equal("test(4000)\n dbo(8000)\n  A(C000)\n  B(C000)\n", TestPlatform.Dump(model, model.Tree));
        }

        [Fact]
        public void TheRegisteredServiceLoadsWithThePlatformsOptions()
        {
            var options = new OptionsService();
            // LoadDepends is turned on in the platform's registered options, not in a storage
            // passed to the manager.
            options.Set(CommonOptions.Model.Load.LoadDepends, true);
            GlobalServices.Register(TestPlatform.Platform, options);
            var registered = new TService();
            // View's Ref property gets a depend method, so the depends step has a declaration to
            // run for the View type.
            registered.Manager.Depends.GetCommonObject(T.View).SetMethod(P.Ref, Dependencies.DependMethods<TH, TDLC>.ParseSearchLevels(5u, P.Ref));
            GlobalServices.Register(TestPlatform.Platform, registered);
            // The service obtained by platform is the TService registered above, which is why the
            // later cast to TService holds.
            var service = GlobalServices.Get<ModelLoadService>(TestPlatform.Platform);

            var model = (SingleModel<TD, TH>)service.Create(null, new FriendlyName("db"), new[] { Snapshot(TD.V1, "dbo") }, null, options.GetOptions(OptionGroups.Model.Load));
            // No options are passed here, yet LoadDependsTime is expected to be positive, so the
            // manager picks up the LoadDepends option registered for the platform.
            var viaManager = ((TService)service).Manager.CreateInstance(null, new FriendlyName("db"), new[] { Snapshot(TD.V1, "app") });

            Assert.Equal("db(4000)\n dbo(8000)\n", TestPlatform.Dump(model, model.Tree));
            Assert.True(model.LoadDependsTime > TimeSpan.Zero);
            Assert.True(viaManager.LoadDependsTime > TimeSpan.Zero);
        }

        [Fact]
        public void OptionsOfAnotherGroupAreRefused()
        {
            // Options from the snapshot header group are expected to be refused, with ParamName
            // "options".
            var error = Assert.Throws<ArgumentException>(() => Schemas().CreateInstance(null, new FriendlyName("db"), new[] { Snapshot(TD.V1, "dbo") }, null, new OptionsStorage(OptionGroups.Snapshot.Header)));

            Assert.Equal("options", error.ParamName);
        }
    }
}
