/*
 * Supplies a total record count and a filtered range of records by start index.
 */
using System.Collections.Generic;

namespace MVVM.Controls
{
    public interface IPageControlContract
    {
        int GetTotalCount();

        ICollection<object> GetRecordsBy(int StartingIndex, int NumberOfRecords, object FilterTag);
    }
}
