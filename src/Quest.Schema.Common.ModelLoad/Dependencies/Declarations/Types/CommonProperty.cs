/*
 * Declares a property for dependency loading and records, for each divisor condition, the delegate
 * that extracts dependencies from the property's value. When a concrete property is initialized,
 * the first delegate that matches the divisors is attached to it. For search-level and search-link
 * values a missing delegate is an error, while other value types can end up with none.
 */
using System;
using System.Linq.Expressions;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.ObjectProperties;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;
using Quest.Schema.Common.Types.Properties.BaseForModelAndActions;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Schema.Common.Types.WithItemTypes;
using Quest.Schema.Common.Interfaces.Model.Dependencies;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types
{
    internal sealed class CommonProperty<TValue, TDvsr, THolderContext, TDependLoadContext> :
        CommonPropertyBase<TDvsr, TValue, Property<TValue, THolderContext, TDependLoadContext>, IProperty<THolderContext, TDependLoadContext>,
                THolderContext, NullContext> 
        where THolderContext : PropertyHolderContextBase
    {
        

        private readonly CommonContentCollection<TDvsr, GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext>> m_dependMethods;

        public CommonProperty()
            : base()
        {
            m_dependMethods = new CommonContentCollection<TDvsr, GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext>>(this, true);
        }

        public void SetMethod(GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext> method)
        {
            // Registers the delegate under this property's own Condition.
            SetMethod(Condition, method);

        }
        public void SetMethod(Condition<TDvsr> condition, GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext> method)
        {
            m_dependMethods.Add(condition, method);
        }
        protected override void CustomInitialize(Property<TValue, THolderContext, TDependLoadContext> concreteObj, NullContext context, params TDvsr[] divisors)
        {
            base.CustomInitialize(concreteObj, context, divisors);

            var method = m_dependMethods.GetFirstConcreteForDivisor(divisors);
            // For other value types, a missing delegate is passed on as null, so the property has
            // no depend method.
            if (ReferenceEquals(method, null))
            {
                // Only these three value types require a delegate. SearchLevels<string> is listed
                // separately from SearchLevels because typeof compares exact types.
                if (typeof(TValue) == typeof(SearchLevels) ||
                    typeof(TValue) == typeof(SearchLink) ||
                    typeof(TValue) == typeof(SearchLevels<string>))
                {
                    throw new ApplicationException("Not filled property's depend method found");
                }
            }
            concreteObj.SetDependMethod(method);
        }


    }
}
