using System;
using Quest.Schema.Common.Interfaces.Model;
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
using Quest.Shared.Memorizing;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders
{
    /// <summary>
    /// Добавляет свойства объектам, уже загруженным: объект строки находит поисковик родителя скрипта
    /// </summary>
    public sealed class ObjectLoaderProperties<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> : ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
    {
        /// <summary>
        /// Per-type cache of property loader collections, keyed by type index and built by
        /// GeneratePropertyLoadersCollection on first request.
        /// </summary>
        private readonly ObjectCache<int, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> m_loadersCache;
        private PropertySet<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> m_set;
        private ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> m_parentSearcher;
        private LoadedPropertyCollection m_loadedProperties;

        public ObjectLoaderProperties()
        {
            m_loadersCache = new ObjectCache<int, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>(GeneratePropertyLoadersCollection);
            // Starts empty so collections can be generated even if SetLoadedProperties is never
            // called.
            m_loadedProperties = LoadedPropertyCollection.Empty;
        }

        /// <summary>
        /// The value is read when a type's collection is generated, so only collections generated
        /// after this call see it.
        /// </summary>
        public void SetLoadedProperties(LoadedPropertyCollection loadedProperties)
        {
            if (ReferenceEquals(loadedProperties, null))
            {
                throw new ArgumentNullException("loadedProperties");
            }
            m_loadedProperties = loadedProperties;
        }

        /// <summary>
        /// Each row names the already loaded object it adds properties to. Rows whose parent is not
        /// in the model are skipped. Cancellation returns at once, with rows before it already
        /// saved.
        /// </summary>
        public override void LoadObjects(ICanceling cancel, DataReader<TFieldIndexes> reader, TLoadContext context)
        {
            // One search context serves all rows; its Parent is read right after each GetParent
            // call.
            ParentSearchContext searchContext = new ParentSearchContext(context.Model);
            while (reader.Read())
            {
                if (cancel.IsAborted)
                {
                    return;
                }
                m_parentSearcher.GetParent(reader, context, searchContext);
                // Null means no loaded object matches the row, so the row is ignored.
                ILoadModelObject obj = ((ILoadModel<THolderContext>)context.Model).GetObject(searchContext.Parent);
                if (!ReferenceEquals(obj, null))
                {
                    // Loaders are chosen by the found object's own type index, not by the script.
                    FillObject(reader, obj, context, m_loadersCache.GetValue(obj.Item.TypeIndex));
                    obj.SaveProperties();
                }
            }
        }

        /// <summary>
        /// Only the set and the parent searcher are kept. The id loader, name loader and
        /// extraExtension are not used, because the objects already exist.
        /// </summary>
        protected override void InternalInitialize(PropertySet<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader, ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher, int extraExtension)
        {
            // Must be assigned before the first row, since the cache generator indexes m_set.
            m_set = set;
            m_parentSearcher = parentSearcher;
        }

        private PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext> GeneratePropertyLoadersCollection(int typeIndex)
        {
            return GetPropertyLoaders(m_set[typeIndex], m_loadedProperties);
        }
    }
}
