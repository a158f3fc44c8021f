/*
 * Holds one schema's model as a tree rooted at an item of the given type, with each item given an
 * increasing link id and the shared link dictionary, which GetObjectByLink searches. During
 * loading, Add appends children and records the newest item on each level, and GetCurrentByLevel
 * and GetTreeItem start name searches from those records. Objects from GetObject and
 * GetObjectByLink are fresh wrappers over tree items; their property changes reach the item only
 * through SaveProperties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.Model
{
	/// <summary>
	/// Модель одной схемы: дерево именованных типизированных объектов со свойствами и зависимостями
	/// </summary>
	public class SingleModel<TDvsr, THolderContext> : ILoadModel<TDvsr, THolderContext>, IDependLoadModel<THolderContext>, ISingleModel
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TDvsr m_divisor;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly THolderContext m_holderContext;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<Int32, TreeItem> m_links;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TreeItem m_tree;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<ITreeItem<String>> m_currentByLevel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<Message> m_loadMessages;
		/// <summary>
		/// Pre-incremented from 0, so the root gets link 1 and later items 2, 3 and so on; 0 never
		/// names an item, and GetDirectLink uses it for a link to a missing object.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Int32 m_lastLinkId;

		/// <summary>
		/// Создает модель с корнем типа <paramref name="rootTypeIndex"/>, названным <paramref name="friendlyName"/>
		/// </summary>
		public SingleModel(TDvsr divisor, THolderContext holderContext, Int32 rootTypeIndex, FriendlyName friendlyName)
		{
			// Only friendlyName is checked; its Name becomes the root item's name.
			if (ReferenceEquals(friendlyName, null))
				throw new ArgumentNullException("friendlyName");
			m_divisor = divisor;
			m_holderContext = holderContext;
			m_links = new Dictionary<Int32, TreeItem>();
			m_tree = new TreeItem(m_links, ++m_lastLinkId, null, rootTypeIndex, friendlyName.Name);
			// Level 0 starts with the root, so GetCurrentByLevel(0) returns it before any Add.
			m_currentByLevel = new List<ITreeItem<String>> { m_tree };
			m_loadMessages = new List<Message>();
		}

		public TDvsr Divisor
		{
			[DebuggerStepThrough]
			get { return m_divisor; }
		}

		public THolderContext HolderContext
		{
			[DebuggerStepThrough]
			get { return m_holderContext; }
		}

		public ITreeItem<String> Tree
		{
			[DebuggerStepThrough]
			get { return m_tree; }
		}

		public IList<Message> LoadMessages
		{
			[DebuggerStepThrough]
			get { return m_loadMessages; }
		}

		public DateTime LoadedTime { get; set; }

		public OptionsStorage Metadata { get; set; }

		public Boolean Merged { get; set; }

		public Boolean LoadModeEnabled { get; set; }

		public TimeSpan LoadObjectsTime { get; set; }

		public TimeSpan LoadDependsTime { get; set; }

		public void AddLoadMessage(Message message)
		{
			m_loadMessages.Add(message);
		}

		public ILoadModelObject Add(ITreeItem<String> parent, Int32 typeIndex, String name, PropertyValueCollection properties = null)
		{
			if (ReferenceEquals(parent, null))
				throw new ArgumentNullException("parent");
			var item = new TreeItem(m_links, ++m_lastLinkId, (TreeItem)parent, typeIndex, name);
			if (!ReferenceEquals(properties, null))
				item.Properties = new PropertyValueCollection(properties);
			// An item one level past the deepest recorded is appended; otherwise it replaces that
			// level's entry. With root and a level-1 item recorded (count 2), a level-2 child
			// appends, while a new level-1 item overwrites slot 1 and leaves deeper entries as
			// they were.
			if (m_currentByLevel.Count == item.Level)
				m_currentByLevel.Add(item);
			else
				m_currentByLevel[item.Level] = item;
			// A new wrapper each time; properties edited on it reach the item only after
			// SaveProperties.
			return new ModelObject(item);
		}

		public ITreeItem<String> GetCurrentByLevel(Byte level)
		{
			// Levels never reached give null instead of throwing.
			return level < m_currentByLevel.Count ? m_currentByLevel[level] : null;
		}

		/// <summary>
		/// Ищет элемент по именам уровней; первый уровень - дочерний для текущего элемента уровня BeginLevel - 1
		/// </summary>
		public ITreeItem<String> GetTreeItem(SearchLevels<String> levels)
		{
			// The search starts at the current item of level BeginLevel - 1; with BeginLevel 2 it
			// starts from the newest level-1 item and looks up each level's name and type index
			// among successive children.
			var item = levels.BeginLevel == 0 ? null : (TreeItem)GetCurrentByLevel((Byte)(levels.BeginLevel - 1));
			foreach (var level in levels)
			{
				// A level with no match ends the search with null instead of going on.
				if (ReferenceEquals(item, null))
					return null;
				item = item.FindChild(level.Name, level.TypeIndex);
			}
			return item;
		}

		public IModelObject GetObject(ITreeItem<String> item)
		{
			// Each call builds a distinct ModelObject, but all of them share the item's depends.
			return ReferenceEquals(item, null) ? null : new ModelObject((TreeItem)item);
		}

		ILoadModelObject ILoadModel<THolderContext>.GetObject(ITreeItem<String> item)
		{
			// ModelObject implements both load interfaces, so the explicit implementations just
			// cast the shared result.
			return (ILoadModelObject)GetObject(item);
		}

		IDependLoadModelObject IDependLoadModel<THolderContext>.GetObject(ITreeItem<String> item)
		{
			return (IDependLoadModelObject)GetObject(item);
		}

		public IDependLoadModelObject GetObjectByLink(Int32 linkId)
		{
			TreeItem item;
			// Unknown link ids, 0 among them, give null.
			return m_links.TryGetValue(linkId, out item) ? new ModelObject(item) : null;
		}

		public DirectLink GetDirectLink(SearchLevels levels, Boolean always)
		{
			// levels must be a SearchLevels<String>; any other kind throws InvalidCastException on
			// this cast.
			var item = GetTreeItem((SearchLevels<String>)levels);
			if (!ReferenceEquals(item, null))
				return item.GetDirectLink();
			// When nothing is found: with always, a link with id 0 carrying the text of levels;
			// otherwise null.
			return always ? new DirectLink(0, levels.ToString()) : null;
		}
	}

	/// <summary>
	/// Модель с делителем, по которому объявлены её зависимости
	/// </summary>
	public class SingleModel<TDvsr, TDependDvsr, THolderContext> : SingleModel<TDvsr, THolderContext>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TDependDvsr m_dependDivisor;

		/// <summary>
		/// Built like the base model, with the dependency divisor stored beside it; the two
		/// divisors may be of different types.
		/// </summary>
		public SingleModel(TDvsr divisor, TDependDvsr dependDivisor, THolderContext holderContext, Int32 rootTypeIndex, FriendlyName friendlyName)
			: base(divisor, holderContext, rootTypeIndex, friendlyName)
		{
			m_dependDivisor = dependDivisor;
		}

		public TDependDvsr DependDivisor
		{
			[DebuggerStepThrough]
			get { return m_dependDivisor; }
		}
	}
}
