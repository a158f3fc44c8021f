/*
 * Declares the loadable properties of a main type and attaches value-loading delegates to them.
 * Each property is created as a CommonProperty for its value type. SetMethod selects the matching
 * properties by info, condition and extension mask and gives each one a load delegate. During
 * initialization the context carries this type's name, so property setup can see which type it
 * belongs to, and the name is cleared afterwards.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ModelLoad.Declarations.IdLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.NameLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;
using Quest.Schema.Common.Types.Properties.BaseForModelAndActions;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Schema.Common.Types.WithItemTypes;

namespace Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders
{
    public sealed class CommonMainType<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> :
        CommonMainTypeBase<TLoadDvsr, ICommonPropertyBase<TLoadDvsr, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext, PropertyLoadContext>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext, PropertyLoadContext>,
        ICommonMainTypeWithPropertyLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
    {
        /// <summary>
        /// Every property this type generates is a CommonProperty with this loader's type
        /// arguments, which is what lets SetMethod cast them back without a type check.
        /// </summary>
        protected override ICommonPropertyBase<TLoadDvsr, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext, PropertyLoadContext> ProtectedGenerateCommonProperty<TValue>()
        {
            return new CommonProperty<TValue, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>();
        }

        protected override void CustomInitialize(MainType<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> concreteObj, PropertyLoadContext context, params TLoadDvsr[] divisors)
        {
            // The name is set only while the base initialization runs. If that call throws,
            // CurrentType stays set, because there is no finally block.
            context.CurrentType = Info.Name;
            base.CustomInitialize(concreteObj, context, divisors);
            context.CurrentType = null;
        }

        /// <summary>
        /// This overload uses this type's own Condition to select properties but registers the
        /// delegate without a condition. The overload below passes the same condition to both
        /// steps.
        /// </summary>
        public void SetMethod<TValue>(PropertyInfo<TValue> info, GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext> method, params int[] extensionMask)
        {
            // The cast assumes each returned property came from ProtectedGenerateCommonProperty
            // with the same TValue; any other kind throws InvalidCastException. If no property
            // matches, no delegate is assigned and no error is raised.
            foreach (var prop in GetProperties(Condition, info, extensionMask))
            {
                ((CommonProperty<TValue, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>) prop).SetLoadMethod(method);
            }
        }
        public void SetMethod<TValue>(Interfaces.Declarations.Condition<TLoadDvsr> condition, PropertyInfo<TValue> info, GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext> method, params int[] extensionMask)
        {
            foreach (var prop in GetProperties(condition, info, extensionMask))
            {
                ((CommonProperty<TValue, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>)prop).SetLoadMethod(condition, method);
            }
        }
    }
}
