/*
 * Provides the shared base for loaders that turn data-reader rows into model objects of a single
 * configured type. SetTypeInfo must run before InternalInitialize, because initialization looks up
 * the main type by the stored type info's index and then keeps the id, name and parent helpers and
 * the extra extension bits. LoadObjects drives the loop: it reads rows until the reader ends or
 * cancellation is seen, hands each row to the abstract LoadObject, and saves properties on every
 * non-null result. The loaded-property set defaults to empty and is passed along whenever property
 * loaders are requested for an item type.
 */
using System.Diagnostics;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ModelLoad.Declarations.IdLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.NameLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders
{
    public abstract class CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        : ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        //типовые лоадеры
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TypeInfo m_typeInfo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> m_idLoader;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> m_nameLoader;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> m_parentSearcher;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MainType<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> m_mainType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_extraExtension;

        /// <summary>
        /// Starts as LoadedPropertyCollection.Empty and is replaced only by SetLoadedProperties,
        /// which rejects null, so GetPropertyLoaders never passes null.
        /// </summary>
        private LoadedPropertyCollection m_loadedProperties;

        public abstract ILoadModelObject LoadObject(DataReader<TFieldIndexes> reader, TLoadContext context, ParentSearchContext searchContext);
        protected CommonObjectLoaderBase()
        {
            // Zero adds no bits when a derived loader ORs this value into a type id, so an
            // uninitialized loader composes ids from the type index alone.
            m_extraExtension = 0;
            m_loadedProperties = LoadedPropertyCollection.Empty;
        }

        public TypeInfo TypeInfo
        {
            [DebuggerStepThrough]
            get { return m_typeInfo; }
        }
        protected IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> IdLoader
        {
            [DebuggerStepThrough]
            get { return m_idLoader; }
        }
        protected NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> NameLoader
        {
            [DebuggerStepThrough]
            get { return m_nameLoader; }
        }
        protected ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> ParentSearcher
        {
            [DebuggerStepThrough]
            get { return m_parentSearcher; }
        }
        protected MainType<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> MainType
        {
            [DebuggerStepThrough]
            get { return m_mainType; }
        }
        protected int ExtraExtension
        {
            [DebuggerStepThrough]
            get { return m_extraExtension; }
        }

        /// <summary>
        /// The type info is validated before the previous value is overwritten. If SetTypeInfoCheck
        /// throws, the loader keeps its earlier type info.
        /// </summary>
        public void SetTypeInfo(TypeInfo typeInfo)
        {
            if (ReferenceEquals(typeInfo, null))
            {
                throw new System.ArgumentNullException("typeInfo");
            }
            SetTypeInfoCheck(typeInfo);
            m_typeInfo = typeInfo;
        }
        public void SetLoadedProperties(LoadedPropertyCollection loadedProperties)
        {
            if (ReferenceEquals(loadedProperties, null))
            {
                throw new System.ArgumentNullException("loadedProperties");
            }
            m_loadedProperties = loadedProperties;
        }
        public override void LoadObjects(
            ICanceling cancel,
            DataReader<TFieldIndexes> reader,
            TLoadContext context)
        {
            // One search context serves the whole batch, so state the parent searcher leaves in it
            // after one row is still there when the next row is read.
            ParentSearchContext searchContext = new ParentSearchContext(context.Model);

            while (reader.Read())
            {
                // Cancellation is checked after a row is read but before it is loaded. An abort
                // therefore drops the current row and returns without any exception or signal to
                // the caller.
                if (cancel.IsAborted)
                {
                    return;
                }

                ILoadModelObject obj = LoadObject(reader, context, searchContext);

                // LoadObject returns null for rows it declines, for example when a parent check
                // fails. Those rows get no SaveProperties call and the loop moves to the next row.
                if (!ReferenceEquals(obj, null))
                {
                    obj.SaveProperties();
                }
            }
        }

        /// <summary>
        /// Hook that derived loaders override to reject type info they cannot handle, by throwing
        /// before it is stored.
        /// </summary>
        protected virtual void SetTypeInfoCheck(TypeInfo typeInfo)
        { }
        protected override void InternalInitialize(PropertySet<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader, ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher, int extraExtension)
        {

            // Dereferences m_typeInfo, so SetTypeInfo must have been called first. Otherwise this
            // line throws NullReferenceException and none of the helpers below are stored.
            m_mainType = set.GetObject(m_typeInfo.Index);

            m_idLoader = idLoader;
            m_nameLoader = nameLoader;
            m_parentSearcher = parentSearcher;
            m_extraExtension = extraExtension;
        }
        /// <summary>
        /// Forwards to the two-argument overload together with the loaded-property set that is
        /// current at the time of the call.
        /// </summary>
        protected PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext> GetPropertyLoaders(ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> itemType)
        {
            return GetPropertyLoaders(itemType, m_loadedProperties);
        }
    }
}
