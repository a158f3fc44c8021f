using System;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.Model
{
	/// <summary>
	/// Объект элемента дерева: копия его свойств, которая сохраняется в модель явно, и его зависимости,
	/// общие для всех объектов элемента (объект, зависящий от себя, меняет их через два объекта)
	/// </summary>
	internal sealed class ModelObject : ILoadModelObject, IDependLoadModelObject
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TreeItem m_item;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PropertyValueCollection m_properties;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ObjectDepends m_depends;

		public ModelObject(TreeItem item)
		{
			m_item = item;
			// Edits go to a new collection and reach the tree item only through SaveProperties.
			m_properties = new PropertyValueCollection(item.Properties);
			// Depends is shared by reference with the item, so changes apply at once. That is why
			// SaveDepends has nothing to do.
			m_depends = item.Depends;
		}

		public ITreeItem<String> Item
		{
			[DebuggerStepThrough]
			get { return m_item; }
		}

		public PropertyValueCollection Properties
		{
			[DebuggerStepThrough]
			get { return m_properties; }
		}

		public ObjectDepends Depends
		{
			[DebuggerStepThrough]
			get { return m_depends; }
		}

		public void SaveProperties()
		{
			// Stores a new collection, so later edits to this object do not reach the tree until
			// the next save.
			m_item.Properties = new PropertyValueCollection(m_properties);
		}

		public void SaveDepends()
		{
			// зависимости - это зависимости самого элемента: они уже в модели
		}

		public DirectLink GetDirectLink()
		{
			return m_item.GetDirectLink();
		}
	}
}
