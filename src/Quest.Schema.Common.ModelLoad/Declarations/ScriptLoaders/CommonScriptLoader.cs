/*
 * Collects condition-keyed settings for a script loader: order index, object loader generators,
 * id, name and parent loaders, an extra extension number and a type function. It resolves them for
 * a concrete divisor set when the script loader is initialized. Each setter has a short form that
 * uses the inherited Condition and a form that takes an explicit condition; values are only stored
 * until CustomInitialize runs. There the first match of each setting is taken, a property set is
 * fetched for the divisors, and one or more object loaders are generated. With several matching
 * generators in multi-type mode, their loaders are combined in a multi-type loader built with the
 * type function.
 */
using System;
using System.Collections.Generic;

using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ModelLoad.Declarations.IdLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.NameLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaderGenerators;
using Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers.ParentClasses;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Schema.Common.Interfaces.Declarations;

namespace Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders
{
    public sealed class CommonScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> : CommonObjectBase<TLoadDvsr, ScriptInfo,
        ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>, ScriptLoaderContext<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>>
        where TLoadDvsr : Divisor
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        /// <summary>
        /// Each collection maps conditions over load divisors to values; nothing is chosen at set
        /// time, only in CustomInitialize for the divisors given there.
        /// </summary>
        private readonly CommonContentCollection<TLoadDvsr, int> m_loadOrderIndexes;
        private readonly CommonContentCollection<TLoadDvsr, ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>> m_objectLoaderGenerators;
        private readonly CommonContentCollection<TLoadDvsr, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>> m_idLoaders;
		private readonly CommonContentCollection<TLoadDvsr, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>> m_nameLoaders;
        private readonly CommonContentCollection<TLoadDvsr, ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext>> m_parentSearcherLoaders;
        private readonly CommonContentCollection<TLoadDvsr, int> m_extraExtensions;
        /// <summary>
        /// Read only when multi-type mode finds two or more matching generators.
        /// </summary>
        private readonly CommonContentCollection<TLoadDvsr, Func<DataReader<TFieldIndexes>, TLoadContext, TypeInfo>> m_getTypeMethods;
        public CommonScriptLoader()
        {
            m_loadOrderIndexes = new CommonContentCollection<TLoadDvsr, int>(this, true);
            m_objectLoaderGenerators = new CommonContentCollection<TLoadDvsr, ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>>(this, true);
            m_idLoaders = new CommonContentCollection<TLoadDvsr, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>>(this, true);
			m_nameLoaders = new CommonContentCollection<TLoadDvsr, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>>(this, true);
			m_parentSearcherLoaders = new CommonContentCollection<TLoadDvsr, ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext>>(this, true);
            m_extraExtensions = new CommonContentCollection<TLoadDvsr, int>(this, true);
            m_getTypeMethods = new CommonContentCollection<TLoadDvsr, Func<DataReader<TFieldIndexes>, TLoadContext, TypeInfo>>(this, true);
        }

        /// <summary>
        /// Stored inverted as the generator collection's WithConditionCrossing flag, so true here
        /// turns crossing off. It also picks the branch in CustomInitialize: single-type takes the
        /// first matching generator, multi-type takes every match.
        /// </summary>
        public bool IsMultiType
        {
            get { return !m_objectLoaderGenerators.WithConditionCrossing; }
            set { m_objectLoaderGenerators.WithConditionCrossing = !value; }
        }

        /// <summary>
        /// Short forms pass the inherited Condition, so the value applies under whatever condition
        /// is current at the call.
        /// </summary>
        public void SetOrderIndex(int value)
        {
            SetOrderIndex(Condition, value);
        }

        /// <summary>
        /// Every setter calls Add, so repeated calls pile up entries instead of replacing them.
        /// Later only the first match for a divisor set is used, except for generators in
        /// multi-type mode.
        /// </summary>
        public void SetOrderIndex(Condition<TLoadDvsr> condition, int value)
        {
            m_loadOrderIndexes.Add(condition, value);
        }

        public void SetObjectLoaderGenerator(ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> value)
        {
            SetObjectLoaderGenerator(Condition, value);
        }

        /// <summary>
        /// In multi-type mode every generator that matches the divisors is used, so each call here
        /// can add one more loader to the result.
        /// </summary>
        public void SetObjectLoaderGenerator(Condition<TLoadDvsr> condition, ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> generator)
        {
            m_objectLoaderGenerators.Add(condition, generator);
        }

        public void SetIdLoader(IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> value)
        {
            SetIdLoader(Condition, value);
        }

        public void SetIdLoader(Condition<TLoadDvsr> condition, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> value)
        {
            m_idLoaders.Add(condition, value);
        }

		public void SetNameLoader(NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> value)
		{
			SetNameLoader(Condition, value);
		}

		public void SetNameLoader(Condition<TLoadDvsr> condition, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> value)
		{
			m_nameLoaders.Add(condition, value);
		}

        public void SetParentSearcher(ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> value)
        {
            SetParentSearcher(Condition, value);
        }

        public void SetParentSearcher(Condition<TLoadDvsr> condition, ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> value)
        {
            m_parentSearcherLoaders.Add(condition, value);
        }

        /// <summary>
        /// CustomInitialize falls back to 0 when no entry matches the divisors.
        /// </summary>
        public void SetExtraExtension(int value)
        {
            SetExtraExtension(Condition, value);
        }

        public void SetExtraExtension(Condition<TLoadDvsr> condition, int value)
        {
            m_extraExtensions.Add(condition, value);
        }

        /// <summary>
        /// Needed only when multi-type mode finds two or more generators; with one or none it is
        /// never read.
        /// </summary>
        public void SetGetTypeMethod(Func<DataReader<TFieldIndexes>, TLoadContext, TypeInfo> value)
        {
            SetGetTypeMethod(Condition, value);
        }

        public void SetGetTypeMethod(Condition<TLoadDvsr> condition, Func<DataReader<TFieldIndexes>, TLoadContext, TypeInfo> value)
        {
            m_getTypeMethods.Add(condition, value);
        }

        protected override void CustomInitialize(ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> concreteObj, ScriptLoaderContext<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> context, TLoadDvsr[] divisors)
        {
            // The base initialization runs first; then each setting is resolved for the same
            // divisors.
            base.CustomInitialize(concreteObj, context, divisors);
            concreteObj.OrderIndex = m_loadOrderIndexes.GetFirstConcreteForDivisor(divisors);
            // The id, name and parent loaders are resolved once and passed to every object loader
            // generated below.
            IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader = m_idLoaders.GetFirstConcreteForDivisor(divisors);
			NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader = m_nameLoaders.GetFirstConcreteForDivisor(divisors);
			ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher = m_parentSearcherLoaders.GetFirstConcreteForDivisor(divisors);
            int extraExtension = 0;
            // The extra extension is taken from the list of matches, so no match gives 0. For
            // example, matching entries 3 and 5 give 3.
            IList<int> extraExtensions = m_extraExtensions.GetConcreteForDivisor(divisors);
            if (extraExtensions.Count != 0)
            {
                extraExtension = extraExtensions[0];
            }

            // One property set is fetched for the divisors and shared by all generated loaders.
            PropertySet<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>,
                IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, 
                PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set = context.TypeSetGenerator.GetSet(divisors);

            ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> objectLoader;
            if (!IsMultiType)
            {
                ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> generator = m_objectLoaderGenerators.GetFirstConcreteForDivisor(divisors);
                // Single-type mode needs a matching generator; without one, initialization stops
                // with an exception.
                if (ReferenceEquals(generator, null))
                {
                    throw new ApplicationException("Object loader generator is null");
                }
                objectLoader = generator.GenerateObjectLoader(Index, set, idLoader, nameLoader, parentSearcher, extraExtension);
            }
            else
            {
                List<ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>> generators = m_objectLoaderGenerators.GetConcreteForDivisor(divisors);
                // An empty list is also an error in multi-type mode. A single match is used
                // directly without the multi-type wrapper, so no type function is looked up.
                if (generators.Count == 0)
                {
                    throw new ApplicationException("Object loader generators list is empty");
                }
                else if(generators.Count == 1)
                {
                    objectLoader = generators[0].GenerateObjectLoader(Index, set, idLoader, nameLoader, parentSearcher, extraExtension);
                }
                else
                {
                    // Two or more matches: the type function is resolved, and every generated
                    // loader is added in list order to one multi-type loader.
                    Func<DataReader<TFieldIndexes>, TLoadContext, TypeInfo> getTypeMethod = m_getTypeMethods.GetFirstConcreteForDivisor(divisors);
                    CommonObjectLoaderMultiType<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> multiTypeLoader = new CommonObjectLoaderMultiType<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>(getTypeMethod);
                    foreach (ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> generator in generators)
                    {
                        ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> loader = generator.GenerateObjectLoader(Index, set, idLoader, nameLoader, parentSearcher, extraExtension);
                        // The cast throws InvalidCastException if a generator returns a loader
                        // that does not derive from CommonObjectLoaderBase.
                        multiTypeLoader.AddLoader((CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>)loader);
                    }
                    objectLoader = multiTypeLoader;
                }
            }
            
            // Whichever branch ran, the script loader gets exactly one object loader.
            concreteObj.Initialize(objectLoader);
        }
    }
}
