/*
 * A set of script loaders keyed by ScriptInfo that can also return its loaders ordered by
 * OrderIndex. The ordered list is built by GenerateRightSequenceList, which the constructor passes
 * to a ThreadSafeObjectHolder as the factory for the value behind RightSequence.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Shared.Memorizing;

namespace Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders
{
    public sealed class ScriptLoaderSet<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> : Set<ScriptInfo, ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ThreadSafeObjectHolder<SortedList<int, ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>>> m_rightSequence;

        public ScriptLoaderSet()
        {
            m_rightSequence = new ThreadSafeObjectHolder<SortedList<int, ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>>>(GenerateRightSequenceList);
        }

        public IList<ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>> RightSequence
        {
            [DebuggerStepThrough]
            get
            {
                // The Values of a SortedList come back in ascending key order; for example,
                // loaders with OrderIndex 3, 1, 2 are returned as 1, 2, 3.
                return m_rightSequence.Value.Values;
            }
        }

        private SortedList<int, ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>> GenerateRightSequenceList()
        {
            // The capacity is preset to the number of loaders in the set.
            var list = new SortedList<int, ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>>(Objects.Count);
            foreach (var loader in Objects)
            {
                // SortedList.Add throws ArgumentException on a repeated key, so if two loaders
                // share an OrderIndex, building the list fails.
                list.Add(loader.OrderIndex, loader);
            }
            return list;
        }
    }
}
