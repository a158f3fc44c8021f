/*
 * Turns a list-valued property into dependencies while leaving out items that refer to system
 * objects. For each item, one delegate computes a type index, which the context checks. Only items
 * that are not system objects are converted to a reference by the base strategy and paired with
 * this loader's dependency type.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Loaders
{
    public class ListDependWithoutSystemFromPropertyLoader<TValue, THolderContext, TDependLoadContext> : ListDependFromPropertyLoader<TValue, TDependLoadContext>
        where THolderContext : PropertyHolderContextBase
        where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>
    {
        private readonly GetTypeIndexDelegate<TValue, TDependLoadContext> m_typeIndexStrategy;
        
        public ListDependWithoutSystemFromPropertyLoader(uint type, PropertyInfo<List<TValue>> info,
            GetRefFieldDelegate<TValue, TDependLoadContext> strategy, GetTypeIndexDelegate<TValue, TDependLoadContext> typeIndexStrategy)
            : base(type, info, strategy)
        {
            m_typeIndexStrategy = typeIndexStrategy;
        }

        /// <summary>
        /// This is a lazy iterator: nothing is evaluated until the result is enumerated, and a null
        /// list throws only then. The holder argument is not used.
        /// </summary>
        public sealed override IEnumerable<Depend> Load(List<TValue> value, IPropertyHolder holder, TDependLoadContext context)
        {
            foreach (var item in value)
            {
                // The type index is computed for every item, but the reference strategy runs only
                // for items that are kept.
                if (!context.ObjectIsSystem(m_typeIndexStrategy(item, context)))
                {
                    yield return new Depend(Strategy(item, context), Type);
                }
            }
        }
    }
}
