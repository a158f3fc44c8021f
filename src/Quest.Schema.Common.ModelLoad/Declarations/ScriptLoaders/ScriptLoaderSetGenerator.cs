/*
 * Fixes the type arguments of SetGeneratorBase for script loading: ScriptLoaderSet as the set
 * type, ScriptInfo, CommonScriptLoader and ScriptLoader as its item types, and ScriptLoaderContext
 * as the context. It adds no logic of its own, as both constructors just forward to the base.
 */
using System;

using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders
{
  /// <summary>
  /// Represents object <see langword="class"/>
  /// ScriptLoaderSetGenerator
  /// </summary>
  /// <typeparam name="TDvsr">Divisor's type</typeparam>
  /// <typeparam name="THolderContext">Type of Object holding Hierarhy context</typeparam>
  /// <typeparam name="TFieldIndexes">Snapshot Fields' indexes enumeration type</typeparam>
  /// <typeparam name="TLoadContext">Concrete type of Load context</typeparam>
  public sealed class ScriptLoaderSetGenerator< TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext > :
    SetGeneratorBase<TLoadDvsr, ScriptLoaderSet< TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext >, ScriptInfo, CommonScriptLoader< TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext >, ScriptLoader< TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext >, ScriptLoaderContext< TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext >>
      where TLoadDvsr : Divisor
      where TDvsr : Divisor
      where THolderContext : PropertyHolderContextBase
      where TFieldIndexes : IFieldIndexes
      where TLoadContext : LoadContext<TDvsr, THolderContext> {
    /// <summary>
    /// Passes an initial capacity along with the context to the base.
    /// </summary>
    public ScriptLoaderSetGenerator( Int32 capacity, ScriptLoaderContext< TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext > context ) :
      base( capacity, context ) {
    }

    /// <summary>
    /// Leaves the capacity to the base's own choice and passes only the context.
    /// </summary>
    public ScriptLoaderSetGenerator( ScriptLoaderContext< TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext > context ) :
      base( context ) {
    }

  }
}
