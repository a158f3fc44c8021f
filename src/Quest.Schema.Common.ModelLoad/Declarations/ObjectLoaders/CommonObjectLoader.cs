/*
 * Loads one model object per reader row for a type without extensions. LoadObject asks the parent
 * searcher to fill the search context, lets subclasses reject the parent through CheckParent, and
 * reads a name. It then adds the object to the model under that parent with the cached item type,
 * registers the id if one was read, and fills the properties. InternalInitialize caches the item
 * type and its property loaders, so it has to run before LoadObject. SetTypeInfoCheck refuses type
 * info that has an extension.
 */
using System;

using Quest.Schema.Common.Base;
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
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Schema.Common.Types.WithItemTypes;

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders
{
    public class CommonObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> : CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        private ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> m_itemType;
        private PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext> m_propertyLoaders;

        public override ILoadModelObject LoadObject(DataReader<TFieldIndexes> reader, TLoadContext context, ParentSearchContext searchContext)
        {
            // The searcher writes its result into searchContext rather than returning it, and the
            // parent is read back from there; the same context is passed in for each row.
            ParentSearcher.GetParent(reader, context, searchContext);
            ITreeItem<string> parent = searchContext.Parent;
            // A rejected parent or a null name skips the row: null is returned before anything is
            // added to the model.
            if (!CheckParent(parent, reader, context))
            {
                return null;
            }
            string name = NameLoader.GetName(reader, context, ScriptInfo, searchContext);
            if (name == null)
            {
                return null;
            }
            ILoadModelObject obj = context.Model.Add(parent, m_itemType.Index, name);
            int[] id = IdLoader.GetId(reader, context);
            // With a null id the object still goes into the model but is not put in the id
            // dictionary.
            if (id != null)
            {
                context.AddObjectToIdDictionary(obj.Item, id);
            }
            // Properties are filled only after the object has been added and, if it has an id,
            // registered.
            FillObject(reader, obj, context, m_propertyLoaders);
            return obj;
        }

        /// <summary>
        /// The default accepts every parent, null included; subclasses override it to skip rows.
        /// </summary>
        protected virtual bool CheckParent(ITreeItem<string> parent, DataReader<TFieldIndexes> reader, TLoadContext context)
        {
            return true;
        }

        protected override void SetTypeInfoCheck(TypeInfo typeInfo)
        {
            if (typeInfo.HasExtension)
            {
                throw new ArgumentException("Try use wrong object loader. CommonObjectLoaderWithExtension must be used", "typeInfo");
            }
        }

        protected override void InternalInitialize(PropertySet<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader, Load.Declarations.ParentSearchers.ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher, int extraExtension)
        {
            base.InternalInitialize(set, idLoader, nameLoader, parentSearcher, extraExtension);
            // Only the main type's item type at index 0 is used, and its property loaders are
            // resolved once here rather than for each row.
            m_itemType = MainType.ItemTypes[0];
            m_propertyLoaders = GetPropertyLoaders(m_itemType);
        }
    }
}
