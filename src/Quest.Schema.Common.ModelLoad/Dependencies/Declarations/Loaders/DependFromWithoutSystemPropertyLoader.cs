/*
 * Adds a system-object filter in front of the single-dependency loader. A second delegate derives
 * a type index from the value, and the load context decides whether that index is a system object.
 * System objects produce no dependency; everything else falls through to the base loader.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Shared.Collections;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Loaders
{
    public class DependFromWithoutSystemPropertyLoader<TValue, THolderContext, TDependLoadContext> : DependFromPropertyLoader<TValue, TDependLoadContext>
        where THolderContext : PropertyHolderContextBase
        where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>
    {
        private readonly GetTypeIndexDelegate<TValue, TDependLoadContext> m_typeIndexStrategy;

        public DependFromWithoutSystemPropertyLoader(uint type, PropertyInfo<TValue> info, GetRefFieldDelegate<TValue, TDependLoadContext> strategy, GetTypeIndexDelegate<TValue, TDependLoadContext> typeIndexStrategy)
            : base(type, info, strategy)
        {
            m_typeIndexStrategy = typeIndexStrategy;
        }

        /// <summary>
        /// This method is not an iterator, so the system check runs as soon as Load is called. The
        /// base result is still deferred. Because the override is sealed, subclasses cannot skip
        /// the filter.
        /// </summary>
        public sealed override IEnumerable<Depend> Load(TValue value, IPropertyHolder holder, TDependLoadContext context)
        {
            // The type-index strategy runs before the base reference strategy, and for system
            // objects the base strategy is never called.
            if (context.ObjectIsSystem(m_typeIndexStrategy(value, context)))
            {
                return NullEnumerable<Depend>.Instance;
            }
            return base.Load(value, holder, context);
        }
    }
}
