/*
 * Fills in a parent from the model's current object at a fixed tree level, but only when no
 * earlier step has set one, and records whether it did.
 */
using System;

using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;

namespace Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers
{
  /// <summary>
  /// Represents object <see langword="class"/>
  /// ParentSearcherByTreeLevel
  /// </summary>
  public sealed class ParentSearcherByTreeLevel<TDvsr, THolderContext, TFieldIndexes, TLoadContext> : ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
    where TDvsr : Divisor
    where THolderContext : PropertyHolderContextBase
    where TFieldIndexes : IFieldIndexes
    where TLoadContext : LoadContext<TDvsr, THolderContext> {
    private readonly Byte m_level;

    public ParentSearcherByTreeLevel( Byte level ) {
      m_level = level;
    }

    public override void GetParent( DataReader<TFieldIndexes> reader, TLoadContext context, ParentSearchContext searchContext ) {
      if ( ReferenceEquals( searchContext.Parent, null ) ) {
        // The reader is not consulted; if GetCurrentByLevel yields null, Parent stays null yet
        // IsParentChanged is still set to true.
        searchContext.Parent = context.Model.GetCurrentByLevel( m_level );
        searchContext.IsParentChanged = true;
      }
      else {
        // An existing parent is kept and reported as unchanged.
        searchContext.IsParentChanged = false;
      }
    }
  }
}
