/*
 * Declares, for an item type, which depend-filling delegate and which body object index apply
 * under which divisor conditions. The setters record values against a condition, using this type's
 * own condition by default. When a concrete item type is initialized, the first value whose
 * condition matches the given divisors is chosen for each setting and passed to it.
 */
using System.Linq.Expressions;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;
using Quest.Schema.Common.Types.Properties.BaseForModelAndActions;
using Quest.Schema.Common.Types.WithItemTypes;
using Quest.Schema.Common.Interfaces.Declarations;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types
{
    public sealed class CommonItemType<TDvsr, THolderContext, TDependLoadContext> :
        CommonItemType<TDvsr, ItemType<THolderContext, TDependLoadContext>, ICommonPropertyBase<TDvsr, IProperty<THolderContext, TDependLoadContext>, THolderContext, NullContext>, IProperty<THolderContext, TDependLoadContext>, PropertyDeclarationCollection<IProperty<THolderContext, TDependLoadContext>, THolderContext>, NullContext>
        where THolderContext : PropertyHolderContextBase
        where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>
    {
        /// <summary>
        /// Keyed by condition; at initialization, the lookup takes the first entry that matches the
        /// divisors.
        /// </summary>
        private readonly CommonContentCollection<TDvsr, FillItemDependsDelegate<THolderContext, TDependLoadContext>> m_fillMethods;
        private readonly CommonContentCollection<TDvsr, int> m_bodyObjectIndexes;

        public CommonItemType()
            : base()
        {
            m_fillMethods = new CommonContentCollection<TDvsr, FillItemDependsDelegate<THolderContext, TDependLoadContext>>(this, true);
            m_bodyObjectIndexes = new CommonContentCollection<TDvsr, int>(this, true);
        }

        public void SetMethod(FillItemDependsDelegate<THolderContext, TDependLoadContext> method)
        {
            m_fillMethods.Add(Condition, method);
        }

        public void SetMethod(Condition<TDvsr> condition, FillItemDependsDelegate<THolderContext, TDependLoadContext> method)
        {
            m_fillMethods.Add(condition, method);
        }

        /// <summary>
        /// Equivalent to calling the conditional overload with this type's own Condition.
        /// </summary>
        public void SetBodyObjectIndex(int index)
        {
            this.SetBodyObjectIndex(this.Condition, index);
        }

        public void SetBodyObjectIndex(Condition<TDvsr> condition, int index)
        {
            m_bodyObjectIndexes.Add(condition, index);
        }

        /// <summary>
        /// Base initialization runs first. Then the fill method and the body index are chosen
        /// independently, so they can come from different conditions. For example, with index 2
        /// registered under condition A and 5 under B, divisors matching only B give the concrete
        /// item index 5.
        /// </summary>
        protected override void CustomInitialize(ItemType<THolderContext, TDependLoadContext> concreteObj, ItemTypeContext<IPropertyMainType<IProperty<THolderContext, TDependLoadContext>>, NullContext> context, params TDvsr[] divisors)
        {
            base.CustomInitialize(concreteObj, context, divisors);
            concreteObj.SetFillDependsMethod(m_fillMethods.GetFirstConcreteForDivisor(divisors));
            concreteObj.SetBodyObjectIndex(m_bodyObjectIndexes.GetFirstConcreteForDivisor(divisors));
        }
    }
}
