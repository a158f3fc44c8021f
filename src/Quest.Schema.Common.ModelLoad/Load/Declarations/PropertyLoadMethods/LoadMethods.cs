/*
 * Supplies static helpers that build property-reading delegates for a loader's generic context.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoadMethods;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;

namespace Quest.Schema.Common.ModelLoad.Load.Declarations.PropertyLoadMethods
{
    public abstract class LoadMethods<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Divisor
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
        where TLoadContext : LoadContext<TDvsr, THolderContext>
    {
        //для класса LoadMethods методом, полученным из инфо, для чтения из потока будет PropertyLoadMethods.Get.
        public static GetPropertyValueDelegate<T, TDvsr, THolderContext, TFieldIndexes, TLoadContext> Get<T>(Field<T, TFieldIndexes> fieldIndex)
        {
            // The field reader is chosen by T alone. The same field type therefore always reads
            // through the same method, whatever the field index.
            GetValueFromFieldDelegate<T, T, TFieldIndexes, TLoadContext> method = FieldLoadMethodsCollection<TFieldIndexes, TLoadContext>.GetMethod<T>();

            var holder = new PropertyLoadMethodHolder<T, T, TFieldIndexes, TLoadContext>(fieldIndex, method);
            // The returned delegate is bound to a new holder that captures this field index and
            // reader method. Each call to Get yields an independent delegate.
            return holder.GetPropertyValue;
        }

        public static PropertyValue<TValue> Custom<TValue>(DataReader<TFieldIndexes> reader, TLoadContext context, ScriptInfo script)
        {
            return null;
        }
    }
}
