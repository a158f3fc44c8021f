/*
 * Produces a single dependency for a property value. The target is computed by a supplied strategy
 * delegate and tagged with the loader's dependency type.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Loaders
{
    public class DependFromPropertyLoader<TValue, TDependLoadContext> : DependFromPropertyLoaderBase<TValue, TDependLoadContext>
    {
        private readonly GetRefFieldDelegate<TValue, TDependLoadContext> m_strategy;
        public DependFromPropertyLoader(uint type, PropertyInfo<TValue> info, GetRefFieldDelegate<TValue, TDependLoadContext> strategy)
            : base(type, info)
        {
            m_strategy = strategy;
        }
        /// <summary>
        /// This is an iterator, so the strategy does not run until the result is enumerated, and it
        /// runs again on every enumeration. Each enumeration yields exactly one Depend.
        /// </summary>
        public override IEnumerable<Depend> Load(TValue value, IPropertyHolder holder, TDependLoadContext context)
        {
            yield return new Depend(m_strategy(value, context), Type);
        }
    }
}
