/*
 * Runs the fill actions registered for the divisor being loaded, passing them the load context.
 * Actions are added under conditions, and at load time the actions that the collection returns for
 * the divisor are invoked in the returned order. When the lookup returns null, a no-op default
 * runs instead.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Interfaces.ObjectProperties;

namespace Quest.Schema.Common.ModelLoad.Load.Declarations.ExtraObjects
{
    public class ExtraObjectsFiller<TLoadDvsr, TDvsr, THolderContext, TLoadContext>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
    {

        private readonly CommonContentCollection<TLoadDvsr, Action<TLoadContext>> m_fillMethods;

        public ExtraObjectsFiller(Condition<TLoadDvsr> condition)
        {
            
            m_fillMethods = new CommonContentCollection<TLoadDvsr, Action<TLoadContext>>(condition, false);

        }

        /// <summary>
        /// Both arguments are checked for null before any action runs, so no action runs when
        /// either check fails.
        /// </summary>
        public void Load(TLoadDvsr divisor, TLoadContext context)
        {
            if(ReferenceEquals(divisor, null))
                throw new ArgumentNullException("divisor");
            if(ReferenceEquals(context, null))
                throw new ArgumentNullException("context");
            // A null lookup result is replaced by a one-element list holding the no-op default, so
            // the loop below never receives null.
            var methods = m_fillMethods.GetConcreteForDivisor(divisor) ?? new List<Action<TLoadContext>>
                              {
                                  DefaultFillMethod
                              };
            foreach (var method in methods)
            {
                method.Invoke(context);
            }
        }

        /// <summary>
        /// Both arguments are required and are checked before anything is stored.
        /// </summary>
        public void AddMethod(Condition<TLoadDvsr> condition, Action<TLoadContext> method)
        {
            if (ReferenceEquals(condition, null))
                throw new ArgumentNullException("condition");
            if (ReferenceEquals(method, null))
                throw new ArgumentNullException("method");
            m_fillMethods.Add(condition, method);
        }

        private static void DefaultFillMethod(TLoadContext context)
        {
        }
    }
}
