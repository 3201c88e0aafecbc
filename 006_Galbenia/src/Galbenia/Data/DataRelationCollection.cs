/*
 * A Collection of DataRelation objects that only code in this assembly can create.
 */
using System.Collections.ObjectModel;

namespace Galbenia.Data
{
    internal class DataRelationCollection : Collection<DataRelation>
    {
        internal DataRelationCollection()
        {
        }
    }
}
