/*
 * A property declaration whose value is read by a delegate supplied after construction.
 * SetLoadMethod stores a non-null delegate, and LoadProperty forwards the reader, load context and
 * script to it, returning its result unchanged.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;

namespace Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders
{
    internal sealed class Property<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext> : PropertyDeclaration<TValue, THolderContext>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        public void SetLoadMethod(GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext> loadMethod)
        {
            if (ReferenceEquals(loadMethod, null))
                throw new ArgumentNullException("loadMethod");
            // A later call replaces the delegate stored by an earlier one.
            m_loadMethod = loadMethod;
        }

        /// <summary>
        /// Only SetLoadMethod assigns this field, so a null value here means no load method has
        /// been set yet.
        /// </summary>
        private GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext> m_loadMethod;

        /// <summary>
        /// SetLoadMethod has to run first; while m_loadMethod is still null, invoking it throws
        /// NullReferenceException.
        /// </summary>
        public IPropertyValue LoadProperty(DataReader<TFieldIndexes> reader, TLoadContext context, ScriptInfo script)
        {
            return m_loadMethod(reader, context, script);
        }
    }
}
