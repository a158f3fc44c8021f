/*
 * Builds object loaders that read only a fixed list of non-extension properties. The constructor
 * wraps that list in an include-type loaded-property collection, and the base generator's
 * pre-initialization hook hands that collection to each loader it builds.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders;

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaderGenerators
{
    public sealed class ObjectLoaderPropertiesGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> : ObjectLoaderGenerator<ObjectLoaderProperties<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>,
        TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        private readonly LoadedPropertyCollection m_loadProperties;

        public ObjectLoaderPropertiesGenerator(params PropertyInfo[] loadProperties)
        {
            // The whole list is checked before the collection is built, so one extension property
            // anywhere stops construction; an empty list passes.
            foreach (PropertyInfo prop in loadProperties)
            {
                if (prop.IsExtension)
                {
                    throw new ArgumentException("loadProperties can't contains extension property", "loadProperties");
                }
            }
            m_loadProperties = new LoadedPropertyCollection(LoadedPropertyTypes.Include, loadProperties);
        }

        protected override void OnBeforeInitializeLoader(ObjectLoaderProperties<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> loader)
        {
            // Each call passes the one collection built in the constructor, so all loaders from
            // this generator share it.
            loader.SetLoadedProperties(m_loadProperties);
        }
    }
}
