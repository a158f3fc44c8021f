using System.Diagnostics;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ModelLoad.Declarations.IdLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.NameLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders
{
    /// <summary>
    /// Загружает объекты модели из строк одного скрипта
    /// </summary>
    public abstract class ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ScriptInfo m_scriptInfo;

        protected ScriptInfo ScriptInfo
        {
            [DebuggerStepThrough]
            get { return m_scriptInfo; }
        }

        /// <summary>
        /// ScriptInfo is stored before InternalInitialize, so overrides can already read it.
        /// </summary>
        public void Initialize(ScriptInfo info, PropertySet<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader, ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher, int extraExtension)
        {
            m_scriptInfo = info;
            InternalInitialize(set, idLoader, nameLoader, parentSearcher, extraExtension);
        }

        public abstract void LoadObjects(ICanceling cancel, DataReader<TFieldIndexes> reader, TLoadContext context);

        protected abstract void InternalInitialize(PropertySet<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader, ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher, int extraExtension);

        /// <summary>
        /// Читает свойства строки и задает объекту те, что не null
        /// </summary>
        protected void FillObject(DataReader<TFieldIndexes> reader, ILoadModelObject obj, TLoadContext context, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext> propertyLoaders)
        {
            foreach (IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext> loader in propertyLoaders)
            {
                // Loaders run in collection order. A later loader with the same Info overwrites
                // the value.
                var value = loader.LoadProperty(reader, context, m_scriptInfo);
                // A null value leaves the property untouched, so a value set earlier is not
                // replaced by null.
                if (!ReferenceEquals(value, null))
                {
                    obj.Properties[loader.Info] = value;
                }
            }
        }

        /// <summary>
        /// Свойства типа элемента, которые загружаются: Include без свойств - все, Include - перечисленные, Exclude - все, кроме перечисленных
        /// </summary>
        protected static PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext> GetPropertyLoaders(ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> itemType, LoadedPropertyCollection loadedProperties)
        {
            // Each call builds a new collection that keeps the order of itemType.Properties.
            var result = new PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>();
            foreach (IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext> loader in itemType.Properties)
            {
                bool listed = loadedProperties.Contains(loader.Info);
                // ?: binds looser than ||, so this reads Exclude ? !listed : (listed || Count ==
                // 0). Example: Include {A} loads only A, Include {} loads all, and Exclude {A}
                // loads all but A.
                if (loadedProperties.Type == LoadedPropertyTypes.Exclude ? !listed : listed || loadedProperties.Count == 0)
                {
                    result.Add(loader);
                }
            }
            return result;
        }
    }
}
