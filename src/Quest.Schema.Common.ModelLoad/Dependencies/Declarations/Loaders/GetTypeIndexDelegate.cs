namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Loaders
{
    /// <summary>Возвращает индекс типа объекта, названного значением</summary>
    public delegate int GetTypeIndexDelegate<TValue, TDependLoadContext>(TValue value, TDependLoadContext context);
}
