/*
 * Produce new Int32 arrays with the last element dropped or one appended, never changing the
 * input.
 */
using System;

namespace Quest.Schema.Common.ModelLoad {
  public static class LoadModelExtensions {
    public static Int32[] RemoveFromEnd( this Int32[] ids ) {
      // An empty input gives a negative length and throws; {3,7,9} gives {3,7}.
      var result = new Int32[ ids.Length - 1 ];
      for( var i = 0; i < result.Length; i++ ) {
        result[ i ] = ids[ i ];
      }

      return result;
    }

    public static Int32[] AddToEnd( this Int32[] ids, Int32 id ) {
      var result = new Int32[ ids.Length + 1 ];
      for( var i = 0; i < ids.Length; i++ ) {
        result[ i ] = ids[ i ];
      }

      result[ ids.Length ] = id;

      return result;
    }
  } // class
}
