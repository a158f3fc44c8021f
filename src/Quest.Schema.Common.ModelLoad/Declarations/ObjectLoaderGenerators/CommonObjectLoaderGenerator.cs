/*
 * An object loader generator that stores a type description and a collection of properties to
 * load, and passes both to each TLoader loader just before that loader is initialized. Every
 * constructor ends in the two-argument one. That constructor replaces a null collection with
 * LoadedPropertyCollection.Empty, rejects a null info, and rejects any collection that holds an
 * extension property. As a result, the stored pair is always non-null and free of extension
 * properties.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders;

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaderGenerators
{
    internal sealed class CommonObjectLoaderGenerator<TLoader, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> : ObjectLoaderGenerator<TLoader, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TLoader : CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>, new()
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        private readonly TypeInfo m_info;

        private readonly LoadedPropertyCollection m_loadProperties;

        public CommonObjectLoaderGenerator(TypeInfo info)
            : this(info, null)
        {
        }

        public CommonObjectLoaderGenerator(TypeInfo info, LoadedPropertyTypes propertyLoadType, params PropertyInfo[] properties)
            : this(info, new LoadedPropertyCollection(propertyLoadType, properties))
        {
        }

        public CommonObjectLoaderGenerator(TypeInfo info, LoadedPropertyCollection loadProperties)
        {
            // This runs before the loop so that the loop never iterates a null collection; a null
            // argument therefore means no listed properties.
            loadProperties = loadProperties ?? LoadedPropertyCollection.Empty;
            if (ReferenceEquals(info, null))
                throw new ArgumentNullException("info");
            foreach (var loadedProperty in loadProperties)
            {
                if (loadedProperty.IsExtension)
                    throw new ArgumentException("loadProperties can't contains extension property", "loadProperties");
            }
            m_info = info;
            m_loadProperties = loadProperties;
        }

        /// <summary>
        /// Every loader receives the same stored info and collection, in this order: type info
        /// first, then loaded properties.
        /// </summary>
        protected override void OnBeforeInitializeLoader(TLoader loader)
        {
            loader.SetTypeInfo(m_info);
            loader.SetLoadedProperties(m_loadProperties);
        }
    }
}
