/*
 * Holds one column's cells in a list that grows on demand, so any non-negative row index can be
 * read or written. Rows store no cells themselves and reach their cells through this indexer.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace BRARIMEX.Data
{
    /// <summary>
    /// Represents a bundle of cells.
    /// </summary>
    public class Column : IEnumerable<Cell>
    {
        public Column()
        {
            Cells = new List<Cell>();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Table and Index are assigned by ColumnCollection.Add.
        /// </summary>
        public Table Table { get; internal set; }

        /// <summary>
        /// Gets or sets the name of a column.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// The index of a column in a table.
        /// </summary>
        public int Index { get; internal set; }

        public List<Cell> Cells { get; private set; }

        public Cell this[int index]
        {
            get
            {
                if (index < 0)
                    throw new ArgumentOutOfRangeException("index", "The cell index cant be less than 0.");

                // Reading past the end appends empty cells. Example: with 2 cells, index 4 appends
                // cells 2, 3 and 4, so a read also changes Count.
                while (index >= Cells.Count)
                    Cells.Add(new Cell());

                return Cells[index];
            }

            set
            {
                // The setter stores the Cell object itself, replacing the one at that slot, so
                // null is refused here.
                if (value == null) throw new InvalidOperationException("Cant set cell value to NULL.");

                while (index >= Cells.Count)
                    Cells.Add(new Cell());

                Cells[index] = value;
            }
        }

        public IEnumerator<Cell> GetEnumerator()
        {
            return Cells.GetEnumerator();
        }
    }
}
