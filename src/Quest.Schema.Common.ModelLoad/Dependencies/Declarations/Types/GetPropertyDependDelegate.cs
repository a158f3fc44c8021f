/*
 * Declares how a property value, together with its holder and the dependency-load context, is
 * turned into the object's dependencies.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types
{
    public delegate IEnumerable<Depend> GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext>(TValue value, IPropertyHolder holder, TDependLoadContext context)
        where THolderContext : PropertyHolderContextBase;
}
