/*
 * Declares a loadable property whose value-loading delegate can vary by load divisor. Callers
 * register delegates with SetLoadMethod, either under the declaration's own Condition or under an
 * explicit one. When the concrete property is initialized for a set of divisors, the collection is
 * asked for the delegate matching them and that delegate is attached to the concrete property, or
 * an error is recorded if none is found.
 */
using System;

using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;

namespace Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders
{
  /// <summary>
  /// Represents object <see langword="class"/>
  /// CommonProperty
  /// </summary>
  /// <typeparam name="TValue">Type of Property Value: </typeparam>
  /// <typeparam name="TDvsr">Model's Divisor's type</typeparam>
  /// <typeparam name="THolderContext">Type of Object holding hierarhy context</typeparam>
  /// <typeparam name="TFieldIndexes">Snapshot Fields' indexes enumeration type</typeparam>
  /// <typeparam name="TLoadContext">Concrete type of Load context</typeparam>
  sealed class CommonProperty<TValue, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> : CommonPropertyBase<TLoadDvsr, TValue, Property<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext, PropertyLoadContext>
    where TDvsr : Divisor
    where THolderContext: PropertyHolderContextBase
    where TFieldIndexes : IFieldIndexes
    where TLoadContext : LoadContext<TDvsr, THolderContext> {

    readonly CommonContentCollection<TLoadDvsr, GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext>> m_loadMethods;
    public CommonProperty() {
      m_loadMethods = new CommonContentCollection<TLoadDvsr, GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext>>(this, true);
    }

    public void SetLoadMethod(GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext> method) {
      // Uses the Condition inherited from the base declaration as the key.
      SetLoadMethod( Condition, method );
    }

    public void SetLoadMethod( Condition<TLoadDvsr> condition, GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext> method ) {
      m_loadMethods.Add( condition, method );
    }

    protected override void CustomInitialize( Property<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext> concreteObj, PropertyLoadContext context, TLoadDvsr[] divisors ) {
      base.CustomInitialize( concreteObj, context, divisors );

      // Base initialization runs first; then the delegate for the given divisors is looked up, and
      // it may be null when no registered condition yields one.
      var loadMethod = m_loadMethods.GetFirstConcreteForDivisor( divisors );
      if( ReferenceEquals( loadMethod, null ) ) {
				// A missing delegate does not throw: the error goes into the load context and the
				// concrete property is left without a load method.
				context.AddError( String.Format( "Property {0}. Not filled property's load method found", Index.Name ) );
        return;
      }

      concreteObj.SetLoadMethod( loadMethod );
    }
  } // class
}
