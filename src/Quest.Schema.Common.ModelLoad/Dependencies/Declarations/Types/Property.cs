/*
 * Describes a typed property that can turn its stored value into dependencies through an
 * optionally set delegate. SetDependMethod records both the delegate and whether one is present.
 * GetDepends unwraps the typed value and forwards it, together with the holder and context, to
 * that delegate.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;
using Quest.Shared.Collections;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types
{
    internal sealed class Property<TValue, THolderContext, TDependLoadContext> : PropertyDeclaration<TValue, THolderContext>, IProperty<THolderContext, TDependLoadContext>
        where THolderContext : PropertyHolderContextBase
    {
        private GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext> m_dependMethod;
        private bool m_hasDependMethod;

        public void SetDependMethod(GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext> method)
        {
            m_dependMethod = method;
            // The flag is recomputed on every call, so passing null later switches
            // HasDependLoadMethod back to false.
            m_hasDependMethod = !ReferenceEquals(m_dependMethod, null);
        }

        public bool HasDependLoadMethod
        {
            get { return m_hasDependMethod; }
        }
        public IEnumerable<Depend> GetDepends(IPropertyValue value, IPropertyHolder holder, TDependLoadContext context)
        {
            // A null value returns an empty sequence before the method check runs, so a property
            // with no depend method does not throw for null values.
            if (ReferenceEquals(value, null))
            {
                return NullEnumerable<Depend>.Instance;
            }

            if (!HasDependLoadMethod)
            {
                throw new System.ApplicationException("Depend method isn't set");
            }

            // The value must be a PropertyValue<TValue> with this property's value type, or the
            // cast throws InvalidCastException.
            PropertyValue<TValue> v = (PropertyValue<TValue>)value;

            return m_dependMethod(v.Value, holder, context);
        }
    }
}
