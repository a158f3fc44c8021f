using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Loaders
{
    /// <summary>Возвращает ссылку на объект, названный значением</summary>
    public delegate DirectLink GetRefFieldDelegate<TValue, TDependLoadContext>(TValue value, TDependLoadContext context);
}
