/*
 * Gives callers one shared entry point for id loaders: a singleton exposes a loader that reads no
 * fields, and a factory that wraps given integer fields in a loader that reads them.
 */
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.ModelLoad.Declarations.IdLoaders
{
    public class IdLoaders<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
    {
        /// <summary>
        /// There is one instance for each closed set of type arguments, because static fields of a
        /// generic class are separate for each instantiation.
        /// </summary>
        public static readonly IdLoaders<TDvsr, THolderContext, TFieldIndexes, TLoadContext> Instance = new IdLoaders<TDvsr, THolderContext, TFieldIndexes, TLoadContext>();
        public readonly IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> Empty = IdLoaderEmpty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>.Instance;

        /// <summary>
        /// Each call creates a new loader, and the order of the fields passed here is the order of
        /// the values in the resulting id.
        /// </summary>
        public IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> FromField(params Field<int, TFieldIndexes>[] fieldIndexes)
        {
            return new IdFieldLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>(fieldIndexes);
        }
    }
}
