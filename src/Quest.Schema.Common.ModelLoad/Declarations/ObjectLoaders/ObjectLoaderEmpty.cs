/*
 * Provides an object loader that does nothing. Loading reads no rows from the reader, and
 * initialization keeps none of the property set, id loader, name loader or parent searcher it is
 * given.
 */
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ModelLoad.Declarations.IdLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.NameLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders
{
    /// <summary>
    /// The class has no fields, so an instance holds no state before or after any call.
    /// </summary>
    internal sealed class ObjectLoaderEmpty<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> : ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
    {

        /// <summary>
        /// The reader is left untouched and no row is read, so its position stays wherever the
        /// caller left it.
        /// </summary>
        public override void LoadObjects(ICanceling cancel, DataReader<TFieldIndexes> reader, TLoadContext context)
        {
        }

        /// <summary>
        /// All arguments are ignored. The multi-line loader base stores its parent searcher at this
        /// point, but this loader keeps nothing.
        /// </summary>
        protected override void InternalInitialize(PropertySet<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader, ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher, int extraExtension)
        {
        }
    }
}
