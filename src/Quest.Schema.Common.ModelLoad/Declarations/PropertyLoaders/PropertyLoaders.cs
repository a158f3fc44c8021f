using System;

using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions;

namespace Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders
{
  /// <summary>
  /// Reads one property's value from the current snapshot row. The script is passed through so a
  /// load method can use the script attached to the property.
  /// </summary>
  public delegate PropertyValue<TValue> GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext>(DataReader<TFieldIndexes> reader, TLoadContext context, ScriptInfo script) where TDvsr : Divisor where THolderContext : PropertyHolderContextBase where TFieldIndexes : IFieldIndexes where TLoadContext : LoadContext<TDvsr, THolderContext>;

  /// <summary>
  /// Represents interface 
  /// ICommonMainTypeWithPropertyLoader
  /// </summary>
  public interface ICommonMainTypeWithPropertyLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>  where TDvsr : Divisor where THolderContext : PropertyHolderContextBase where TFieldIndexes : IFieldIndexes where TLoadContext : LoadContext<TDvsr, THolderContext>{
    /// <summary>
    /// Registers a load method without an explicit condition. The extensionMask values are passed
    /// through as given and may be empty.
    /// </summary>
    void SetMethod<TValue>(PropertyInfo<TValue> info, GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext> method, params Int32[] extensionMask);
    /// <summary>
    /// Same as above, but the method is used only where the divisor condition applies.
    /// </summary>
    void SetMethod<TValue>(Condition<TLoadDvsr> condition, PropertyInfo<TValue> info, GetPropertyValueDelegate<TValue, TDvsr, THolderContext, TFieldIndexes, TLoadContext> method, params Int32[] extensionMask);
  }

  /// <summary>
  /// Represents interface 
  /// IProperty
  /// </summary>
  /// <typeparam name="TDvsr">Model's divisor's type</typeparam>
  /// <typeparam name="THolderContext">Type of Object holding hierarhy context</typeparam>
  /// <typeparam name="TFieldIndexes">Snapshot Fields' indexes enumeration type</typeparam>
  /// <typeparam name="TLoadContext">Concrete type of Load context</typeparam>
  public interface IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext> : IPropertyDeclaration<THolderContext>
    where TDvsr : Divisor
    where THolderContext : PropertyHolderContextBase
    where TFieldIndexes : IFieldIndexes
    where TLoadContext : LoadContext<TDvsr, THolderContext> {
    /// <summary>
    /// Loads Property value from Snapshot.
    /// </summary>
    /// <param name="reader">Snapshot's reader for current Object</param>
    /// <param name="context">Context of Object holding Model</param>
    /// <param name="script">Script associated with Property</param>
    /// <returns>Loaded Property value</returns>
    IPropertyValue LoadProperty( DataReader<TFieldIndexes> reader, TLoadContext context, ScriptInfo script );
  }
}
