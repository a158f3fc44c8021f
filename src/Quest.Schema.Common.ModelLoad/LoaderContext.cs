/*
 * Abstract steps that a model loader relies on for one divisor: getting the load divisor from a
 * schema snapshot, getting its script loader set, creating a load context and loading the main
 * objects. The virtual hooks have defaults. They do nothing before load, after load or on a broken
 * object. They do not skip dependency loading. They request a debug stop only at the loader named
 * Tables.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;
using Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders;

namespace Quest.Schema.Common.ModelLoad
{
    //контекст для загрузки объектов того делителя, для объектов которого задается
    public abstract class LoaderContext<TLoadDvsr, TDependDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        public abstract TLoadDvsr GetLoadDivisor(SchemaSnapshot snapshot);

        public abstract ScriptLoaderSet<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> GetSet(TLoadDvsr divisor);

        public abstract TLoadContext GenerateLoadContext(TLoadDvsr loadDivisor, FriendlyName friendlyName, OptionsStorage options);

        public abstract void LoadMainObjects(TLoadDvsr loadDivisor, SchemaSnapshot snapshot, TLoadContext context);

        public virtual void BeforeLoad(TLoadDvsr loadDivisor, TLoadContext context)
        {
        }

        public virtual void AfterLoad(TLoadDvsr loadDivisor, TLoadContext context)
        {
        }

        public virtual void PreProcessBrokenObject(ITreeItem<string> brokenObject, TLoadContext context)
        {
        }

        /// <summary>
        /// Abstract, so every subclass must supply its own ignored-script list for a given load
        /// context.
        /// </summary>
        public abstract List<ScriptInfo> GetIgnoredScripts(TLoadContext context);

        /// <summary>
        /// Returns false by default, so dependency loading runs unless a subclass overrides this.
        /// </summary>
        public virtual bool IgnoreLoadDepends()
        {
            return false;
        }

        public virtual bool DebugStop(ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> loader)
        {
            // The comparison is ordinal and case-sensitive, so a name such as tables does not
            // match.
            return loader.Index.Name == "Tables";
        }
    }
}
