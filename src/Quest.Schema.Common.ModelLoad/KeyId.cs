/*
 * Holds an integer type code with a sequence of integer ids, both set once in the constructor and
 * exposed read-only.
 */
using System;
using System.Diagnostics;

namespace Quest.Schema.Common.ModelLoad
{
  public sealed class KeyId
  {
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    private readonly Int32 m_type;

    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    private readonly Int32[] m_ids;

    /// <summary>
    /// The ids array is kept by reference, not copied.
    /// </summary>
    public KeyId( Int32 type, params Int32[] ids ) {
      m_type = type;
      m_ids = ids;
    }

    public Int32 Type {
      [DebuggerStepThrough]
      get { return m_type; }
    }

    public Int32[] Ids {
      [DebuggerStepThrough]
      get { return m_ids; }
    }

  } // class
}
