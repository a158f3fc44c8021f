/*
 * Builds an object id as an array of integers by reading a set of configured integer fields from
 * the current row of a data reader, keeping the order in which the fields were given.
 */
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;


namespace Quest.Schema.Common.ModelLoad.Declarations.IdLoaders
{
    internal sealed class IdFieldLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> : IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
    {
        /// <summary>
        /// The fields are read in this order, so element i of every id comes from field i.
        /// </summary>
        private readonly Field<int, TFieldIndexes>[] m_idFieldIndexes;

        public IdFieldLoader(params Field<int, TFieldIndexes>[] idFieldIndexes)
        {
            m_idFieldIndexes = idFieldIndexes;
        }

        public override int[] GetId(DataReader<TFieldIndexes> reader, TLoadContext context)
        {
            // The result has one element per configured field. For example, fields A and B reading
            // 7 and 12 on the current row give the id [7, 12].
            int[] res = new int[m_idFieldIndexes.Length];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = reader.GetValue(m_idFieldIndexes[i]);
            }
            return res;
        }
    }
}
