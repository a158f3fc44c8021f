/*
 * A node of the model tree. On construction it registers itself under its link id in a dictionary
 * shared by the whole tree, adds itself to its parent's child list and takes its depth from the
 * parent. The node serves as its own child collection. Remove detaches it from the parent and then
 * drops the link ids of its whole subtree from the shared dictionary. Its path is the dotted chain
 * of names below the level-0 root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;

namespace Quest.Schema.Common.Model
{
	/// <summary>
	/// Элемент дерева модели; хранит сохраненные свойства и зависимости своего объекта
	/// </summary>
	internal sealed class TreeItem : ITreeItem<String>, ITreeItemCollection<String>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<Int32, TreeItem> m_links;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<TreeItem> m_children;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Int32 m_typeIndex;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Int32 m_linkId;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Byte m_level;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TreeItem m_parent;

		public TreeItem(Dictionary<Int32, TreeItem> links, Int32 linkId, TreeItem parent, Int32 typeIndex, String name)
		{
			m_links = links;
			m_parent = parent;
			m_typeIndex = typeIndex;
			m_name = name;
			// The root is level 0, a child of the root is level 1, and each deeper node is one
			// more than its parent.
			m_level = ReferenceEquals(parent, null) ? (Byte)0 : (Byte)(parent.m_level + 1);
			m_children = new List<TreeItem>();
			m_linkId = linkId;
			// Dictionary.Add throws if the link id is already present, and this happens before the
			// node is added to its parent's children.
			links.Add(m_linkId, this);
			if (!ReferenceEquals(parent, null))
				parent.m_children.Add(this);
			Properties = new PropertyValueCollection();
			Depends = new ObjectDepends();
		}

		public String Name
		{
			[DebuggerStepThrough]
			get { return m_name; }
		}

		public Int32 TypeIndex
		{
			[DebuggerStepThrough]
			get { return m_typeIndex; }
		}

		public Byte Level
		{
			[DebuggerStepThrough]
			get { return m_level; }
		}

		public ITreeItemCollection<String> Children
		{
			[DebuggerStepThrough]
			get { return this; }
		}

		public PropertyValueCollection Properties { get; set; }

		public ObjectDepends Depends { get; private set; }

		public DirectLink GetDirectLink()
		{
			// Pairs the link id with the dotted path built by GetPath.
			return new DirectLink(m_linkId, GetPath());
		}

		public void Remove()
		{
			// A root, or a node already removed, is left unchanged, so a root's link ids stay
			// registered.
			if (ReferenceEquals(m_parent, null))
				return;
			m_parent.m_children.Remove(this);
			m_parent = null;
			// Runs after detaching. The removed children keep their parent reference to this node,
			// so their paths still include its name.
			RemoveLinks();
		}

		public TreeItem FindChild(String name, Int32 typeIndex)
		{
			foreach (var child in m_children)
			{
				// The name must match exactly, and the XOR keeps only differing bits. Masking
				// these with MainTypeMask compares the main type alone, so a candidate that
				// differs only in extension bits still matches. The first match in insertion order
				// wins.
				if (child.m_name == name && ((child.m_typeIndex ^ typeIndex) & TypeInfo.MainTypeMask) == 0)
					return child;
			}
			return null;
		}

		public IList<ITreeItem<String>> GetRealChildrenItems()
		{
			// ConvertAll returns a new list, so later changes to the children do not reach a list
			// that was already returned.
			return m_children.ConvertAll<ITreeItem<String>>(c => c);
		}

		public IEnumerator<ITreeItem<String>> GetEnumerator()
		{
			return GetRealChildrenItems().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override String ToString()
		{
			return GetPath();
		}

		private String GetPath()
		{
			// The root and its direct children give just their name. Deeper nodes prefix their
			// parent's path. For example, root → "dbo" (level 1) → "A" (level 2) gives "dbo.A".
			return ReferenceEquals(m_parent, null) || m_parent.m_level == 0 ? m_name : m_parent.GetPath() + "." + m_name;
		}

		private void RemoveLinks()
		{
			// Recurses depth-first, so every descendant's id leaves the shared dictionary.
			m_links.Remove(m_linkId);
			foreach (var child in m_children)
				child.RemoveLinks();
		}
	}
}
