/*
 * Supplies what dependency loading works with: the model being loaded, the type set whose property
 * declarations carry dependency methods, and the tree item whose properties are being read. It
 * extends ICanceling, so a caller can cancel through the same context. The type parameter
 * TDependLoadContext refers back to the implementing context, so delegates and declarations
 * receive the concrete context type.
 */
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Parser;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Schema.Common.Types.WithItemTypes;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad.Dependencies
{
	/// <summary>
	/// Контекст загрузки зависимостей: модель, набор типов с методами зависимостей и объект, чьи свойства разбираются
	/// </summary>
	public interface IDependLoadContext<THolderContext, TDependLoadContext> : ICanceling
		where THolderContext : PropertyHolderContextBase
		where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>
	{
		IDependLoadModel<THolderContext> Model { get; }

		/// <summary>
		/// Main types here are built on IProperty declarations, so each property found through this
		/// set can produce dependencies.
		/// </summary>
		ITypeSetWithItemTypes<MainType<Declarations.Types.ItemType<THolderContext, TDependLoadContext>, IProperty<THolderContext, TDependLoadContext>, PropertyDeclarationCollection<IProperty<THolderContext, TDependLoadContext>, THolderContext>>, Declarations.Types.ItemType<THolderContext, TDependLoadContext>> Set { get; }

		ITreeItem<string> PropertyOwner { get; }

		bool ObjectIsSystem(int typeIndex);

		ITreeItem<string> ResolveQName(QName name, int typeIndex);

		void SetPropertyOwner(ITreeItem<string> item);

		void ClearPropertyOwner();
	}
}
