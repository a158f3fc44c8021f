/*
 * Static fill strategies that record the depends of a tree item. Default fills from the item's
 * properties and then recurses into its real children through each child type's FillDepends.
 * FillWithoutChildren does only the property step, and Empty does nothing. The property step marks
 * the item as property owner, collects depends from each property that has a depend load method,
 * and links both sides. The target gets an Under entry and is saved; the item gets an Above entry
 * and is saved once after all properties.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Dependencies;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types;
using Quest.Shared;
using Quest.Shared.Dictionary;

namespace Quest.Schema.Common.ModelLoad.Dependencies
{
	public abstract class ItemDependMethods<THolderContext, TDependLoadContext>
		where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>
		where THolderContext : PropertyHolderContextBase
	{
		public static void Default(ITreeItem<String> item,
			ItemType<THolderContext, TDependLoadContext> type, TDependLoadContext context)
		{
			FillDependsFromProperties(type, context, item);
			FillChildrenDepends(context, item);
		}

		public static void FillWithoutChildren(ITreeItem<String> item,
			ItemType<THolderContext, TDependLoadContext> type, TDependLoadContext context)
		{
			FillDependsFromProperties(type, context, item);
		}

		public static void Empty(ITreeItem<String> item,
			ItemType<THolderContext, TDependLoadContext> type, TDependLoadContext context)
		{
		}

		protected static void FillDependsFromProperties(ItemType<THolderContext, TDependLoadContext> type, TDependLoadContext context,
			ITreeItem<String> item)
		{
			context.SetPropertyOwner(item);
			// The model object is fetched only when the first property with a depend load method
			// appears, so types without such properties never touch the model or call SaveDepends.
			IDependLoadModelObject underObj = null;
			foreach (var property in type.Properties)
				if (property.HasDependLoadMethod)
				{
					if (ReferenceEquals(underObj, null))
						underObj = context.Model.GetObject(item);
					IPropertyValue value;
					// Properties that are missing or null produce no depends.
					if (underObj.Properties.TryGetNotNullProperty(property.Info, out value))
					{
						var depends = property.GetDepends(value, underObj, context);
						foreach (var depend in depends)
						{
							// A null aboveItem makes GetAboveObj resolve the target from the
							// depend's link id.
							AddDepend(underObj, context, null, depend);
						}
					}
				}
			if (!ReferenceEquals(underObj, null))
				underObj.SaveDepends();
			context.ClearPropertyOwner();
		}

		protected static void FillChildrenDepends(TDependLoadContext context, ITreeItem<String> item)
		{
			// The abort flag is checked before each child, and returning stops the remaining
			// siblings as well.
			foreach (var child in item.Children.GetRealChildrenItems())
				if (context.IsAborted)
					return;
				else
				{
					context.Set[child.TypeIndex].FillDepends(child, context);
				}
		}

		protected static void AddDepend(IDependLoadModelObject underObj, TDependLoadContext context,
			ITreeItem<String> aboveItem, DependType dependType)
		{
			AddDepend(underObj, context, aboveItem, new Depend(aboveItem.GetDirectLink(), dependType));
		}

		protected static void AddDepend(IDependLoadModelObject underObj, TDependLoadContext context,
			ITreeItem<String> aboveItem, Depend depend)
		{
			var obj = GetAboveObj(aboveItem, context, depend);
			// A target that cannot be found marks the depend broken. It is still added to the
			// item's Above list, but no Under entry is created.
			depend.Type.IsBroken = ReferenceEquals(obj, null);
			if (!depend.Type.IsBroken)
			{
				// The link is replaced by the found object's own direct link before both sides are
				// stored.
				depend = new Depend(obj.GetDirectLink(), depend.Type);
				var underDepend = new Depend(underObj.GetDirectLink(), depend.Type);
				obj.Depends.Under.Add(underDepend);
				obj.SaveDepends();
			}
			underObj.Depends.Above.Add(depend);
		}

		protected static IDependLoadModelObject GetAboveObj(ITreeItem<String> aboveItem, TDependLoadContext context,
			Depend depend)
		{
			return ReferenceEquals(aboveItem, null)
				? context.Model.GetObjectByLink(depend.Link.LinkId)
				: context.Model.GetObject(aboveItem);
		}
	}
}
