/*
 * Owns a table's rows and gives each new row its position, which is the index used to reach its
 * cells in every column. Rows can only be created for this table, since Row's constructor is
 * internal and Add(Row) checks the parent.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace BRARIMEX.Data
{
    public class RowCollection : IEnumerable<Row>
    {
        readonly Table mParentTable;
        readonly List<Row> mRows;
        readonly ArrayList mArrayRows;

        internal RowCollection(Table table)
        {
            mParentTable = table;
            mRows = new List<Row>();
            // The ArrayList adapter over the same list returns the insertion position from Add,
            // which becomes Row.Index.
            mArrayRows = ArrayList.Adapter(mRows);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Row this[int index]
        {
            get
            {
                return mRows.ElementAt(index);
            }
        }

        public int Count
        {
            get { return mRows.Count; }
        }

        public Row Add()
        {
            var row = new Row(mParentTable);

            Add(row);

            return row;
        }

        /// <summary>
        /// An empty array adds nothing. With fewer values than columns, the first columns are
        /// filled and the rest stay empty. Example: with 3 columns, Add("a", "b") sets cells 0 and
        /// 1, while column 2's cell appears on its first read.
        /// </summary>
        public void Add(params string[] values)
        {
            if (values.Length == 0) return;

            // Checked before the row is added, so a rejected call leaves the table unchanged.
            if (values.Length > mParentTable.Columns.Count)
                throw new ArgumentException("Values amount is greater than than columns amount.");

            var row = Add();

            for (int i = 0; i < values.Length; i++)
                row[i].Value = values[i];
        }

        public void Add(Row row)
        {
            if (row == null) throw new ArgumentNullException("row");

            if (row.Table != mParentTable)
                throw new ArgumentException(row + " already belongs to another table.");

            // Each row appears once, because a second entry would share the same cells under a
            // different index.
            if (mRows.Contains(row))
                throw new ArgumentException(row + "already belongs to this table.");

            // The index equals Count before the add, so indexes stay 0..Count-1 while rows are
            // only appended.
            row.Index = mArrayRows.Add(row);
        }

        public void Clear()
        {
            // The cells stored in the columns go too, so new rows that reuse these indexes start
            // empty.
            foreach (var column in mParentTable.Columns)
                column.Cells.Clear();

            mRows.Clear();
        }

        public IEnumerator<Row> GetEnumerator()
        {
            return mRows.GetEnumerator();
        }
    }
}
