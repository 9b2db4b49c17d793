/*
 * Turns a table into a sequence of records by running a reader delegate on each row.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BRARIMEX.Data.Linq
{
    public static class TableLinq
    {
        public static IEnumerable<T> AsEnumberable<T>(this Table table, ReadRecordDelegate<T> readRecord)
        {
            // Select is lazy, so rows are read only when the result is enumerated, and rows added
            // before then are included.
            return table.Rows.Select(row => readRecord(row));
        }
    }
}
