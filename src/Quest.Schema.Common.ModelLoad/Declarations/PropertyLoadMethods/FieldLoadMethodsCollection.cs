/*
 * Supplies, per requested value type, a delegate that reads that type from a snapshot field
 * through the data reader. GetMethod<T> asks a static cache keyed by Type, and
 * GenerateNewGetValueFromFieldMethod is handed to that cache as the builder for a type it does not
 * yet hold. The builder picks the matching lambda by exact type comparison. Every built delegate
 * ignores the load context and simply forwards to reader.GetValue of the same type.
 */
using System;

using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Shared.Memorizing;

namespace Quest.Schema.Common.ModelLoad.Declarations.PropertyLoadMethods {

  /// <summary>
  /// Reads a value of type T from a field declared with type TField; the delegates built in this
  /// file always use the same type for both, and none of them uses the context argument.
  /// </summary>
  public delegate T GetValueFromFieldDelegate<T, TField, TFieldIndexes, TLoadContext>( Field< TField, TFieldIndexes > fieldIndex, DataReader<TFieldIndexes> reader, TLoadContext context ) where TFieldIndexes : IFieldIndexes;

  static class FieldLoadMethodsCollection<TFieldIndexes, TLoadContext> where TFieldIndexes : IFieldIndexes {

    /// <summary>
    /// As a static field of a generic class, each combination of TFieldIndexes and TLoadContext
    /// gets its own cache.
    /// </summary>
    static readonly ObjectCache< Type, Delegate > ms_methodsCache = new ObjectCache< Type, Delegate >(GenerateNewGetValueFromFieldMethod);

    public static GetValueFromFieldDelegate< T, T, TFieldIndexes, TLoadContext > GetMethod< T >() {
      // The cast holds because the builder creates the delegate with T as both value and field
      // type; for example GetMethod<Int32>() gets the delegate built in the Int32 branch.
      return ((GetValueFromFieldDelegate< T, T, TFieldIndexes, TLoadContext >)ms_methodsCache.GetValue( typeof( T )));
    }

    /// <summary>
    /// Matching is by exact Type equality, so nullable types, enums or any other type not listed
    /// below fall through to the exception.
    /// </summary>
    static Delegate GenerateNewGetValueFromFieldMethod( Type value ) {
      #region type string
      if ( value == typeof( String ) ) {
        return new GetValueFromFieldDelegate<String, String, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<String>( fieldIndex ) );
      }
      #endregion

      #region type short
      if ( value == typeof( Int16 ) ) {
        return new GetValueFromFieldDelegate<Int16, Int16, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Int16>( fieldIndex ) );
      }
      #endregion

      #region type int
      if ( value == typeof( Int32 ) ) {
        return new GetValueFromFieldDelegate<Int32, Int32, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Int32>( fieldIndex ) );
      }
      #endregion

      #region type long
      if ( value == typeof( Int64 ) ) {
        return new GetValueFromFieldDelegate<Int64, Int64, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Int64>( fieldIndex ) );
      }
      #endregion

      #region type char
      if ( value == typeof( Char ) ) {
        return new GetValueFromFieldDelegate<Char, Char, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Char>( fieldIndex ) );
      }
      #endregion

      #region type byte
      if ( value == typeof( Byte ) ) {
        return new GetValueFromFieldDelegate<Byte, Byte, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Byte>( fieldIndex ) );
      }
      #endregion

      #region type bool
      if ( value == typeof( Boolean ) ) {
        return new GetValueFromFieldDelegate<Boolean, Boolean, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Boolean>( fieldIndex ) );
      }
      #endregion

      #region type blob
      // A blob is matched as the array type Byte[] itself.
      if ( value == typeof( Byte[] ) ) {
        return new GetValueFromFieldDelegate<Byte[], Byte[], TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Byte[]>( fieldIndex ) );
      }
      #endregion

      #region type datetime
      if ( value == typeof( DateTime ) ) {
        return new GetValueFromFieldDelegate<DateTime, DateTime, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<DateTime>( fieldIndex ) );
      }
      #endregion

      #region type decimal
      if ( value == typeof( Decimal ) ) {
        return new GetValueFromFieldDelegate<Decimal, Decimal, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Decimal>( fieldIndex ) );
      }
      #endregion

      #region type float
      if ( value == typeof( Single ) ) {
        return new GetValueFromFieldDelegate<Single, Single, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Single>( fieldIndex ) );
      }
      #endregion

      #region type double
      if ( value == typeof( Double ) ) {
        return new GetValueFromFieldDelegate<Double, Double, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Double>( fieldIndex ) );
      }
      #endregion

      #region type object
      // Object is matched only when requested exactly, not as a catch-all for unlisted types.
      if ( value == typeof(Object) ) {
        return new GetValueFromFieldDelegate<Object, Object, TFieldIndexes, TLoadContext>( ( fieldIndex, reader, context ) => reader.GetValue<Object>( fieldIndex ) );
      }
      #endregion

      // Reached for any type not matched by the branches above.
      throw new NotSupportedException( String.Format( "Type {0} doesn't supported by PropertyLoadMethodHolder", value ) );
    }
  }
}
