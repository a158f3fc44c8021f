/*
 * A name loader that must never be asked for a name: GetName ignores all of its arguments and
 * always throws ApplicationException, so any load path that reaches it fails at once instead of
 * producing a name.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;

namespace Quest.Schema.Common.ModelLoad.Declarations.NameLoaders
{
    internal sealed class NameLoaderEmpty<TDvsr, THolderContext, TFieldIndexes, TLoadContext> : NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        /// <summary>
        /// Single shared instance for each set of generic arguments; the private constructor
        /// prevents any other instance from being created.
        /// </summary>
        public static readonly NameLoaderEmpty<TDvsr, THolderContext, TFieldIndexes, TLoadContext> Instance = new NameLoaderEmpty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>();

        private NameLoaderEmpty()
        {
        }

        public override string GetName(DataReader<TFieldIndexes> reader, TLoadContext context, ScriptInfo info, ParentSearchContext parentContext)
        {
            throw new System.ApplicationException("Try get name from empty name loader");
        }
    }
}
