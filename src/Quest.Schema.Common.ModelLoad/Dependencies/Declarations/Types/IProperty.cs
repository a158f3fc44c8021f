/*
 * A type's property declaration, extended with what is needed to get dependencies from its value
 * while dependencies load.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types
{
    /// <summary>
    /// Свойство типа, из значения которого получаются зависимости объекта
    /// </summary>
    public interface IProperty<THolderContext, TDependLoadContext> : IPropertyDeclaration<THolderContext>
    {
        bool HasDependLoadMethod { get; }

        /// <summary>
        /// Takes the untyped property value with its holder and the load context and yields the
        /// dependencies that value produces.
        /// </summary>
        IEnumerable<Depend> GetDepends(IPropertyValue value, IPropertyHolder holder, TDependLoadContext context);
    }
}
