/*
 * A base for classes that declare script loaders. It gives them shared id and name loader
 * singletons and factory methods that build object loader generators. GetGenerator(TypeInfo, ...)
 * picks a loader with extension support when the type has an extension, and a plain common loader
 * otherwise. The generic overloads let the caller name the loader type, and GetPropertiesGenerator
 * builds a generator from a property list alone. Each call returns a new generator, except
 * EmptyLoadGenerator, which is built only once.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ModelLoad.Declarations;
using Quest.Schema.Common.ModelLoad.Declarations.IdLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.NameLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaderGenerators;
using Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders;

namespace Quest.Schema.Common.ModelLoad
{
    public abstract class ScriptLoaderDeclarations<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        /// <summary>
        /// Returns the shared IdLoaders instance for these generic arguments.
        /// </summary>
        protected static IdLoaders<TDvsr, THolderContext, TFieldIndexes, TLoadContext> IdLoaders
        {
            get
            {
                return IdLoaders<TDvsr, THolderContext, TFieldIndexes, TLoadContext>.Instance;
            }
        }

        /// <summary>
        /// Returns the shared NameLoaders instance for these generic arguments.
        /// </summary>
        protected static NameLoaders<TDvsr, THolderContext, TFieldIndexes, TLoadContext> NameLoaders
        {
            get
            {
                return NameLoaders<TDvsr, THolderContext, TFieldIndexes, TLoadContext>.Instance;
            }
        }

        /// <summary>
        /// Created once per closed generic type, when the static fields are initialized, and backed
        /// by ObjectLoaderEmpty.
        /// </summary>
        protected static readonly ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> EmptyLoadGenerator = GetGenerator<ObjectLoaderEmpty<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>>();

        protected static ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> GetGenerator<TLoader>()
            where TLoader : ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>, new()
        {
            return new ObjectLoaderGenerator<TLoader, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>();
        }

        protected static ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> GetGenerator(TypeInfo info)
        {
            // Uses the default mode Include with an empty property array.
            return GetGenerator(info, LoadedPropertyTypes.Include);
        }

        protected static ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> GetGenerator(TypeInfo info, LoadedPropertyTypes propertyLoadType, params PropertyInfo[] loadProperties)
        {
            // info must not be null here, because HasExtension is read before the generator's own
            // ArgumentNullException check can run.
            if (info.HasExtension)
                return new CommonObjectLoaderGenerator<CommonObjectLoaderWithExtension<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>(info, propertyLoadType, loadProperties);

            // Both branches pass the same info, mode and properties; only the loader type differs.
            return new CommonObjectLoaderGenerator<CommonObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>(info, propertyLoadType, loadProperties);
        }

        protected static ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> GetGenerator<T>(TypeInfo info)
            where T : CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>, new()

        {
            // Unlike GetCommonGenerator<T>(info), this builds a new LoadedPropertyCollection from
            // Include and an empty array instead of using LoadedPropertyCollection.Empty. The
            // generic constraint lets the caller pick the loader type directly, with no
            // HasExtension check.
            return GetCommonGenerator<T>(info, LoadedPropertyTypes.Include);
        }

        protected static ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> GetCommonGenerator<T>(TypeInfo info, LoadedPropertyTypes propertyLoadType, params PropertyInfo[] loadProperties)
            where T : CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>, new()
        {
            return new CommonObjectLoaderGenerator<T, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>(info, propertyLoadType, loadProperties);
        }

        protected static ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> GetCommonGenerator<T>(TypeInfo info)
            where T : CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>, new()
        {
            // No collection is passed, so the generator stores LoadedPropertyCollection.Empty.
            return new CommonObjectLoaderGenerator<T, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>(info);
        }

        protected static ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> GetPropertiesGenerator(params PropertyInfo[] loadProperties)
        {
            // Needs no TypeInfo; only the listed properties are given to the generator.
            return new ObjectLoaderPropertiesGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>(loadProperties);
        }
    }
}
