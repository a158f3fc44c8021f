/*
 * Shared state for dependency loading. It holds the model and property set it was built with, both
 * checked for null. It also has two slots that callers replace between steps: the current property
 * owner and the callback used for cancellation. IsAborted reads whichever callback is current.
 * After construction or ClearCallBack, that is a newly created CallBack. Subclasses decide how a
 * type index maps to a system object and how a qualified name resolves to a tree item.
 */
using System;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Parser;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad.Dependencies
{
	/// <summary>
	/// TDependLoadContext is constrained to the interface closed over itself, so the interface
	/// members can refer to the concrete subclass type.
	/// </summary>
	public abstract class DependLoadContext<THolderContext, TDependLoadContext> : IDependLoadContext<THolderContext, TDependLoadContext> where THolderContext : PropertyHolderContextBase where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IDependLoadModel<THolderContext> m_model;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PropertySet<Declarations.Types.ItemType<THolderContext, TDependLoadContext>, IProperty<THolderContext, TDependLoadContext>, PropertyDeclarationCollection<IProperty<THolderContext, TDependLoadContext>, THolderContext>> m_set;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ITreeItem<string> m_propertyOwner;

		/// <summary>
		/// Not readonly because SetCallBack and ClearCallBack replace it. IsAborted reads this
		/// field directly each time.
		/// </summary>
		private ICallBack m_callback;

		public IDependLoadModel<THolderContext> Model
		{
			[DebuggerStepThrough]
			get
			{
				return m_model;
			}
		}

		/// <summary>
		/// The explicit interface member returns the same instance as the public Set, typed as the
		/// interface's type-set view.
		/// </summary>
		Quest.Schema.Common.Types.WithItemTypes.ITypeSetWithItemTypes<Quest.Schema.Common.Types.Properties.Common.MainType<Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.ItemType<THolderContext, TDependLoadContext>, Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.IProperty<THolderContext, TDependLoadContext>, Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection<Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.IProperty<THolderContext, TDependLoadContext>, THolderContext>>, Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.ItemType<THolderContext, TDependLoadContext>> IDependLoadContext<THolderContext, TDependLoadContext>.Set
		{
			get
			{
				return m_set;
			}
		}

		public PropertySet<Declarations.Types.ItemType<THolderContext, TDependLoadContext>, IProperty<THolderContext, TDependLoadContext>, PropertyDeclarationCollection<IProperty<THolderContext, TDependLoadContext>, THolderContext>> Set
		{
			[DebuggerStepThrough]
			get
			{
				return m_set;
			}
		}

		public ITreeItem<string> PropertyOwner
		{
			[DebuggerStepThrough]
			get
			{
				return m_propertyOwner;
			}
		}

		public bool IsAborted
		{
			get
			{
				return m_callback.IsAborted;
			}
		}

		protected DependLoadContext(IDependLoadModel<THolderContext> model, PropertySet<Declarations.Types.ItemType<THolderContext, TDependLoadContext>, IProperty<THolderContext, TDependLoadContext>, PropertyDeclarationCollection<IProperty<THolderContext, TDependLoadContext>, THolderContext>> set)
		{
			if (ReferenceEquals(model, null))
			{
				throw new ArgumentNullException("model");
			}
			if (ReferenceEquals(set, null))
			{
				throw new ArgumentNullException("set");
			}
			m_model = model;
			m_set = set;
			// Gives IsAborted a callback to read even if SetCallBack is never called.
			m_callback = new Quest.Shared.Processing.CallBack();
		}

		/// <summary>
		/// Each subclass decides which type indexes count as system objects.
		/// </summary>
		public abstract bool ObjectIsSystem(int typeIndex);

		/// <summary>
		/// Resolution depends on the subclass. The type index comes with the name to guide the
		/// lookup.
		/// </summary>
		public abstract ITreeItem<string> ResolveQName(QName name, int typeIndex);

		public void ClearPropertyOwner()
		{
			m_propertyOwner = null;
		}

		public void SetPropertyOwner(ITreeItem<string> item)
		{
			m_propertyOwner = item;
		}

		/// <summary>
		/// Resets to a new default CallBack rather than to null, so IsAborted can still be read
		/// after a caller's callback is dropped.
		/// </summary>
		public void ClearCallBack()
		{
			m_callback = new Quest.Shared.Processing.CallBack();
		}

		public void SetCallBack(ICallBack callBack)
		{
			m_callback = callBack;
		}
	}
}
