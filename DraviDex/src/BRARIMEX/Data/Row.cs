/*
 * A row is a view over column storage: it keeps only its table and its row index, and each cell
 * access goes to the column's cell list at that index. Because column indexers grow on read,
 * reading a row's cells creates any missing empty cells. Index is assigned by RowCollection.Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BRARIMEX.Data
{
    /// <summary>
    /// Represents a collection of <see cref="Cell"/>'s.
    /// </summary>
    public class Row : IEnumerable<Cell>
    {
        internal Row(Table table)
        {
            Table = table;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Table Table { get; internal set; }

        internal int Index { get; set; }

        public Cell this[int columnIndex]
        {
            // Goes through ColumnCollection, so a bad column index or an unknown name throws
            // there.
            get { return Table.Columns[columnIndex][Index]; }
            // Replaces the Cell object in the column rather than copying a value into the existing
            // cell.
            set { Table.Columns[columnIndex][Index] = value; }
        }

        public Cell this[string columnName]
        {
            get { return Table.Columns[columnName][Index]; }
            set { Table.Columns[columnName][Index] = value; }
        }

        public Cell this[Column column]
        {
            get
            {
                if (column == null) throw new ArgumentNullException("column");

                // Ownership is checked before column.Index is used, because an index from another
                // table's column would point at an unrelated column here.
                if (column.Table != Table)
                    throw new ArgumentException(string.Format("The column '{0}' does not belong to the table : {1}.", column, Table));

                return this[column.Index];
            }

            set
            {
                if (column == null) throw new ArgumentNullException("column");

                if (column.Table != Table)
                    throw new ArgumentException(string.Format("The column '{0}' does not belong to the table : {1}.", column, Table));

                this[column.Index] = value;
            }
        }

        /// <summary>
        /// Yields one cell per column in column order, creating empty cells where the column is
        /// shorter than this row's index.
        /// </summary>
        public IEnumerator<Cell> GetEnumerator()
        {
            foreach (Column column in Table.Columns)
                yield return column[Index];
        }
    }
}
