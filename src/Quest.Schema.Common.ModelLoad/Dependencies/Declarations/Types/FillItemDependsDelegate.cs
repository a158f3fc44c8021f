using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types
{
    /// <summary>Заполняет зависимости элемента дерева (и, если нужно, его детей)</summary>
    public delegate void FillItemDependsDelegate<THolderContext, TDependLoadContext>(ITreeItem<string> item, ItemType<THolderContext, TDependLoadContext> type, TDependLoadContext context)
        where THolderContext : PropertyHolderContextBase
        where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>;
}
