/*
 * Holds a reader's current parent position while rows are scanned: the parent indexes in integer
 * or string form, the parent tree item with its lazily looked-up model object, a change flag, and
 * an order counter for children of the current parent. Setting either index form clears the other,
 * and setting the parent drops the cached object.
 */
using System.Diagnostics;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.Tree;

namespace Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers
{
    public sealed class ParentSearchContext
    {
        private readonly IModel m_model;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int[] m_parentIndexes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string[] m_parentIndexesString;
        private bool m_isParentChanged;
        private ITreeItem<string> m_parent;
        private IModelObject m_parentObj;
        /// <summary>
        /// Starts at 1 and is reset to 1 whenever IsParentChanged is assigned, so the first child
        /// of each parent gets 1.
        /// </summary>
        private int m_orderIndex = 1;

        
        public ParentSearchContext(IModel model)
        {
            m_model = model;
        }

        public int[] ParentIndexes { [DebuggerStepThrough] get { return m_parentIndexes; }
            [DebuggerStepThrough] set { m_parentIndexes = value; m_parentIndexesString = null;} }

        public string[] ParentIndexesString { [DebuggerStepThrough] get { return m_parentIndexesString; }
            [DebuggerStepThrough] set { m_parentIndexesString = value; m_parentIndexes = null; }
        }

        public ITreeItem<string> Parent { get { return m_parent; } set { m_parent = value; m_parentObj = null; } }
        public IModelObject ParentObject 
            {
                get
                {
                    if (m_parent == null)
                        return null;
                    // The object is looked up once per parent and cached. A null result is not
                    // cached, so it is looked up again on the next access.
                    if (m_parentObj == null)
                        m_parentObj = m_model.GetObject(m_parent);
                    return m_parentObj;
                    
                }
            }
        
        public bool IsParentChanged { [DebuggerStepThrough] get { return m_isParentChanged; } 
            // The reset happens on any assignment, including false, so writing the flag on every
            // row restarts the numbering on every row.
            set { m_isParentChanged = value; m_orderIndex = 1; } }
        
        public int GetNextOrderIndexForParent()
        {
            // Post-increment, so successive calls after a reset return 1, 2, 3.
            return m_orderIndex++;
        }
    }
}
