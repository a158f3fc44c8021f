using System;
using System.Collections.Generic;
using System.Diagnostics;

using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Shared.Collections;

namespace Quest.Schema.Common.ModelLoad.Declarations
{
  /// <summary>
  /// Only stored and exposed as the collection's Type; nothing in the collection itself reads it.
  /// </summary>
  public enum LoadedPropertyTypes
  {
    Include,
    Exclude
  } // enum

  /// <summary>
  /// Represents object <see langword="class"/>
  /// LoadedPropertyCollection
  /// </summary>
  public sealed class LoadedPropertyCollection : List<PropertyInfo>
  {
    /// <summary>
    /// One instance shared by every caller. Because it is a mutable List, adding to it would change
    /// it for everyone, so it must stay empty.
    /// </summary>
    public static readonly LoadedPropertyCollection Empty = new LoadedPropertyCollection(LoadedPropertyTypes.Include, NullList<PropertyInfo>.Instance);

    /// <summary>
    /// Creates an instance of class <see cref="LoadedPropertyCollection"/>
    /// </summary>
    public LoadedPropertyCollection( LoadedPropertyTypes type, params PropertyInfo[] collection ) :
      this( type, (IEnumerable<PropertyInfo>)collection ) { }

    /// <summary>
    /// Creates an instance of class <see cref="LoadedPropertyCollection"/>
    /// </summary>
    public LoadedPropertyCollection( LoadedPropertyTypes type, IEnumerable<PropertyInfo> collection ) :
      base( collection ) {
      // The List base constructor copies the items, so later changes to the source sequence do not
      // reach this collection.
      m_type = type;
    }

    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    private readonly LoadedPropertyTypes m_type;
    public LoadedPropertyTypes Type {
      [DebuggerStepThrough]
      get { return m_type; }
    }
  }
}
