using System;

using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.ModelLoad.Declarations.NameLoaders
{
  /// <summary>
  /// Represents object <see langword="class"/>
  /// NameLoaders
  /// </summary>
  /// <typeparam name="TDvsr">Divisor's type</typeparam>
  /// <typeparam name="THolderContext">Type of Object holding Hierarhy context</typeparam>
  /// <typeparam name="TFieldIndexes">Snapshot Fields' indexes enumeration type</typeparam>
  /// <typeparam name="TLoadContext">Concrete type of Load context</typeparam>
  public class NameLoaders<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
    where TDvsr : Divisor
    where THolderContext : PropertyHolderContextBase
    where TFieldIndexes : IFieldIndexes
    where TLoadContext : LoadContext<TDvsr, THolderContext>
  {

    /// <summary>
    /// Instance fields that point at shared singletons, so every NameLoaders object hands out the
    /// same Null and Empty loaders.
    /// </summary>
    public readonly NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> Null = NameNullLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>.Instance;
    public readonly NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> Empty = NameLoaderEmpty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>.Instance;

    /// <summary>
    /// Returns instance of <see cref="NameLoader{TDvsr, THolderContext, TFieldIndexes, TLoadContext}"/> 
    /// which will load Name from Snapshot's <see cref="Field"/>
    /// </summary>
    /// <param name="fieldIndex">Field of DataReader, contatining an Id for Name</param>
    public NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> FromId( Field<Int32, TFieldIndexes> fieldIndex ) {
      // A new loader is built on each call and not cached. The field holds an Int32 id rather than
      // the name text.
      return new NameIdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>( fieldIndex );
    }

    /// <summary>
    /// Returns instance of <see cref="NameLoader{TDvsr, THolderContext, TFieldIndexes, TLoadContext}"/> 
    /// which will load Name from Snapshot's <see cref="Field"/>
    /// </summary>
    /// <param name="fieldIndex">Field of DataReader, contatining the Name</param>
    public NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> FromField( Field<String, TFieldIndexes> fieldIndex ) {
      // A new loader on each call. Unlike FromId, the field holds the name text itself.
      return new NameFieldLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>( fieldIndex );
    }

    /// <summary>
    /// One shared factory per set of type arguments. It keeps no state besides the two singleton
    /// loaders, so one instance can serve all callers.
    /// </summary>
    public static readonly NameLoaders<TDvsr, THolderContext, TFieldIndexes, TLoadContext> Instance = new NameLoaders<TDvsr, THolderContext, TFieldIndexes, TLoadContext>();
  }
}
