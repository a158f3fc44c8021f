using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.ModelLoad.Declarations.IdLoaders
{
    /// <summary>
    /// Читает из строки скрипта идентификаторы объекта, по которым его находят в словаре контекста загрузки
    /// </summary>
    public abstract class IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
    {
        /// <summary>Идентификаторы объекта или null, если у объекта их нет</summary>
        public abstract int[] GetId(DataReader<TFieldIndexes> reader, TLoadContext context);
    }
}
