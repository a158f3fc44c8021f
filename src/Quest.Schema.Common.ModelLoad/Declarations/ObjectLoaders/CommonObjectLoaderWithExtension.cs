/*
 * Loads objects whose final type id is built from the main type's index, a fixed extra extension,
 * and values read from extension properties. For each row it finds the parent, lets a hook reject
 * the row, reads the name, composes the type id, and adds the object to the model. It then
 * registers the source id and fills properties using loaders cached per composed type id. The
 * loader only accepts type info that declares an extension.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Shared.Memorizing;
using System;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers;
using Quest.Schema.Common.Types.Properties;

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders
{
    public class CommonObjectLoaderWithExtension<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        : CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        //коллекция, в которой кэшируются коллекции загрузчиков свойств, для различных типов объектов
        private readonly ObjectCache<int, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> m_loadersCache;
        public CommonObjectLoaderWithExtension()
        {
            // The cache is keyed by the fully composed type id and is given
            // GeneratePropertyLoadersCollection to produce the loader collection for a key.
            m_loadersCache = new ObjectCache<int, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>(GeneratePropertyLoadersCollection);
        }

        public override ILoadModelObject LoadObject(DataReader<TFieldIndexes> reader, TLoadContext context, ParentSearchContext searchContext)
        {
            ParentSearcher.GetParent(reader, context, searchContext);
            // The parent has to be resolved first because CheckParent inspects
            // searchContext.Parent. A rejected row returns null, which LoadObjects skips.
            if (!CheckParent(searchContext.Parent, reader, context))
            {
                return null;
            }

            string name = NameLoader.GetName(reader, context, ScriptInfo, searchContext);
            // Bits are combined with OR, not addition. For example, index 0x10 with extra
            // extension 0x01, plus an extension property worth 0x04, gives 0x15.
            int typeId = MainType.Index.Index | ExtraExtension; //typeInfo из загрузчика

            foreach (IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext> loader in MainType.ExtensionProperties)
            {
                // Each extension loader must produce an int property value, or the cast throws
                // InvalidCastException. A null value leaves typeId unchanged.
                IPropertyValue<int> propValue = (IPropertyValue<int>)loader.LoadProperty(reader, context, ScriptInfo);
                if (!ReferenceEquals(propValue, null))
                {
                    typeId |= propValue.Value;
                }
            }

            ILoadModelObject obj = context.Model.Add(searchContext.Parent, typeId, name, null);

            int[] sourceObjectId = IdLoader.GetId(reader, context);
            // Rows without a source id are still added to the model. They simply cannot be found
            // later through the id dictionary.
            if (sourceObjectId != null)
            {
                context.AddObjectToIdDictionary(obj.Item, sourceObjectId);
            }

            //тут читаем свойства и добавляем их к объекту
            FillObject(reader, obj, context, m_loadersCache.GetValue(typeId));

            //теперь новый объект можно добавить в коллекцию	
            return obj;
        }
        protected virtual bool CheckParent(ITreeItem<string> parent, DataReader<TFieldIndexes> reader, TLoadContext context)
        {
            return true;
        }
        /// <summary>
        /// Type info without an extension is refused here, so this loader is never initialized for
        /// a type whose id could not be extended.
        /// </summary>
        protected override void SetTypeInfoCheck(TypeInfo typeInfo)
        {
            if (!typeInfo.HasExtension)
            {
                throw new ArgumentException("Try use wrong object loader. CommonObjectLoader must be used", "typeInfo");
            }
        }
        private PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext> GeneratePropertyLoadersCollection(int value)
        {
            // The composed type id from LoadObject is used directly as the ItemTypes key, so every
            // reachable OR combination must have an entry there.
            ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> itemType = MainType.ItemTypes[value];

            return GetPropertyLoaders(itemType);
        }

    }
}
