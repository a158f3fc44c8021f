/*
 * An id loader for objects without identifiers: it reads nothing from the script row and always
 * reports no ids.
 */
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.ModelLoad.Declarations.IdLoaders
{
    internal sealed class IdLoaderEmpty<TDvsr, THolderContext, TFieldIndexes, TLoadContext> : IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
    {
        /// <summary>
        /// One shared instance per set of generic arguments; the private constructor leaves this
        /// field as the only way to get one.
        /// </summary>
        public static readonly IdLoaderEmpty<TDvsr, THolderContext, TFieldIndexes, TLoadContext> Instance = new IdLoaderEmpty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>();

        private IdLoaderEmpty()
        {
        }

        public override int[] GetId(DataReader<TFieldIndexes> reader, TLoadContext context)
        {
            // Null, not an empty array, is what marks an object that has no ids.
            return null;
        }
    }
}
