/*
 * Finds an object's parent in the model tree from key fields read off each row. The abstract base
 * holds the fields and one type per field, added in pairs through Add, plus a begin level. The
 * granular subclass reads the string values of those fields and keeps the previous parent when
 * they equal the last row's values. Otherwise it builds search levels from values and types, looks
 * the parent up in the model, and calls a hook when nothing is found.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers.ParentClasses;
using Quest.Shared;

namespace Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers
{
    public abstract class ParentSearcherByFields<TDvsr, T, THolderContext, TFieldIndexes, TLoadContext> : ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly byte m_beginLevel;
        /// <summary>
        /// Null until the first field is added; each AddFieldIndex replaces it with a new, longer
        /// array.
        /// </summary>
        private Field<T, TFieldIndexes>[] m_fieldIndexes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<int> m_fieldTypes;

        /// <summary>
        /// beginLevel is passed as the second argument of SearchLevels in InternalGetParent; the
        /// parameterless constructor leaves it 0.
        /// </summary>
        protected ParentSearcherByFields(byte beginLevel)
            : this()
        {
            m_beginLevel = beginLevel;
        }

        protected ParentSearcherByFields()
        {
            m_fieldTypes = new List<int>();
        }

        /// <summary>
        /// Keeps both lists aligned: InternalGetParent pairs indexes[i] with FieldType[i], so
        /// fields added only through AddFieldIndex leave the two out of step.
        /// </summary>
        public virtual void Add(Field<T, TFieldIndexes> fieldIndex, int type)
        {
            AddFieldIndex(fieldIndex);
            m_fieldTypes.Add(type);
        }

        protected byte BeginLevel
        {
            get { return m_beginLevel; }
        }

        protected List<int> FieldType
        {
            get { return m_fieldTypes; }
        }

        protected Field<T, TFieldIndexes>[] FieldsArray
        {
            get { return m_fieldIndexes; }
        }

        protected void AddFieldIndex(Field<T, TFieldIndexes> fieldIndex)
        {
            // The array is copied into a list, extended and turned back into an array, so
            // FieldsArray always holds every field in the order it was added.
            List<Field<T, TFieldIndexes>> list;
            if (ReferenceEquals(m_fieldIndexes, null))
            {
                list = new List<Field<T, TFieldIndexes>>();
            }
            else
            {
                list = m_fieldIndexes.ToList();
            }
            list.Add(fieldIndex);
            m_fieldIndexes = list.ToArray();
        }
    }

    public class ParentSearcherByFieldsGranular<TDvsr, THolderContext, TFieldIndexes, TLoadContext> : ParentSearcherByFields<TDvsr, string,
        THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        public ParentSearcherByFieldsGranular(byte beginLevel)
            : base(beginLevel)
        {
        }

        protected ParentSearcherByFieldsGranular()
        {

        }

        public override void GetParent(DataReader<TFieldIndexes> reader, TLoadContext context, ParentSearchContext searchContext)
        {
            // The values are compared with those stored from the previous row. When they match,
            // Parent and ParentIndexesString stay as they were, so consecutive rows with the same
            // keys reuse the parent without a tree lookup.
            string[] indexes = ReadIndexes(reader, FieldsArray);
            searchContext.IsParentChanged = !CheckEquals(indexes, searchContext.ParentIndexesString);
            if (searchContext.IsParentChanged)
            {
                // The new values are stored before the lookup, so a null result is kept too, and
                // the next row with the same keys also gets null.
                searchContext.ParentIndexesString = indexes;
                searchContext.Parent = InternalGetParent(context, indexes);
                searchContext.IsParentChanged = true;
            }
        }

        protected virtual ITreeItem<string> InternalGetParent(TLoadContext context, string[] indexes)
        {
            // For example, values {"A","B"} with field types {1,2} give the two levels (A,1) and
            // (B,2) in field order, created with BeginLevel.
            SearchLevels<string> levels = new SearchLevels<string>(indexes.Length, BeginLevel);
            for (int i = 0; i < indexes.Length; i++)
            {
                levels.Add(new SearchLevel<string>(indexes[i], FieldType[i]));
            }
            ITreeItem<string> parent = context.Model.GetTreeItem(levels);
            if (!ReferenceEquals(parent, null))
            {
                return parent;
            }
            return HandleMissedGranularParent(levels, context);
        }

        /// <summary>
        /// By default, a parent missing from the model stays null, and that null reaches the object
        /// loader as the row's parent; subclasses can override this to supply one.
        /// </summary>
        protected virtual ITreeItem<string> HandleMissedGranularParent(SearchLevels<string> levels, TLoadContext context)
        {
            return null;
        }
    }
}
