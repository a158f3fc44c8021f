/*
 * Carries the property-loader type set generator that script loading works with, behind a
 * read-only property. The generic constraints match those of the loaders, and TLoadDvsr is
 * additionally required to be a Divisor here.
 */
using System.Diagnostics;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;

namespace Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders
{
    public sealed class ScriptLoaderContext<TLoadDvsr, TDvsr, THolderContext,TFieldIndexes, TLoadContext>
        where TLoadDvsr : Divisor
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PropertyLoaderTypeSetGenerator<TLoadDvsr, TDvsr, THolderContext,TFieldIndexes, TLoadContext> m_typeSetGenerator;
        /// <summary>
        /// The generator is stored exactly as passed, with no null check, and it cannot be replaced
        /// afterwards.
        /// </summary>
        public ScriptLoaderContext(PropertyLoaderTypeSetGenerator<TLoadDvsr, TDvsr, THolderContext,TFieldIndexes, TLoadContext> typeSetGenerator)
        {
            m_typeSetGenerator = typeSetGenerator;
        }
        public PropertyLoaderTypeSetGenerator<TLoadDvsr, TDvsr, THolderContext,TFieldIndexes, TLoadContext> TypeSetGenerator
        {
            [DebuggerStepThrough]
            get { return m_typeSetGenerator; }
        }
    }
}
