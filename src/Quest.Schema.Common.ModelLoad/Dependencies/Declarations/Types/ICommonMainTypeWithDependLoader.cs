/*
 * Lets a main type declaration attach, per property, the method that derives dependencies from
 * that property's value.
 */
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.ObjectProperties;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types
{
    /// <summary>
    /// Объявление основного типа, в котором задаются методы загрузки зависимостей из свойств
    /// </summary>
    public interface ICommonMainTypeWithDependLoader<TDvsr, THolderContext, TDependLoadContext>
        where THolderContext : PropertyHolderContextBase
        where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>
    {
        /// <summary>
        /// Overload that takes no condition; extensionMask is a params list and may be left empty.
        /// </summary>
        void SetMethod<TValue>(PropertyInfo<TValue> info, GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext> method, params int[] extensionMask);

        /// <summary>
        /// Same binding, tied to a condition on divisors in the way declarations are tied to the
        /// divisors they apply for.
        /// </summary>
        void SetMethod<TValue>(Condition<TDvsr> condition, PropertyInfo<TValue> info, GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext> method, params int[] extensionMask);
    }
}
