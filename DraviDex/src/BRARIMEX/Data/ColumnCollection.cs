/*
 * Owns a table's columns. It gives each new column a unique, case-sensitive name, generating names
 * like Column1 and Column2 when none is given, and stamps the column with its parent table and
 * position. The index stamped on a column is what rows later use to find their cells, so columns
 * are only appended. The default-name counter is static, so every collection in the process shares
 * it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace BRARIMEX.Data
{
    public class ColumnCollection : IEnumerable<Column>
    {
        private const string Prefix = "Column";

        /// <summary>
        /// Static and never reset, including by Clear, so generated names keep climbing across all
        /// tables.
        /// </summary>
        static int mDefaultIndex = 1;

        readonly Table mParentTable;
        readonly List<Column> mColumns;
        readonly ArrayList _arrayColumns;

        public ColumnCollection(Table table)
        {
            mParentTable = table;
            mColumns = new List<Column>();

            // The ArrayList adapter wraps the same list, and its Add returns the position where
            // the item landed, which becomes Column.Index.
            _arrayColumns = ArrayList.Adapter(mColumns);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        static string MakeName(int index)
        {
            return string.Format("{0}{1}", Prefix, index);
        }

        public int Count
        {
            get { return mColumns.Count; }
        }

        public Column this[int index]
        {
            get
            {
                return mColumns.ElementAt(index);
            }
        }

        public Column this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentNullException("name", "The specified name is empty.");

                // Names are matched ordinally, so "Name" and "name" are different columns.
                var column = mColumns.FirstOrDefault(x => string.Equals(x.ColumnName, name, StringComparison.Ordinal));

                if (column == null)
                    throw new KeyNotFoundException(string.Format("The column with name '{0}' not exist.", name));

                return column;
            }
        }

        public Column Add()
        {
            var column = new Column();

            Add(column);

            return column;
        }

        public Column Add(string columnName)
        {
            var column = new Column { ColumnName = columnName };

            Add(column);

            return column;
        }

        public void Add(Column column)
        {
            if (column == null) throw new ArgumentNullException("column");

            // A column that already belongs to another table is rejected; one with no table or
            // with this table passes.
            if (column.Table != null && column.Table != mParentTable)
                throw new ArgumentException(string.Format("Column {0} already belongs to {1} table.", column, column.Table));

            if (string.IsNullOrEmpty(column.ColumnName))
                column.ColumnName = GetNextDefaultColumnName();

            // Runs after a default name is filled in, so generated names are also checked against
            // existing ones.
            if (mColumns.Any(x => string.Equals(x.ColumnName, column.ColumnName, StringComparison.Ordinal)))
                throw new Exception(string.Format("Duplicate name {0}.", column.ColumnName));

            column.Table = mParentTable;
            column.Index = _arrayColumns.Add(column);
        }

        public void Clear()
        {
            mColumns.Clear();
        }

        string GetNextDefaultColumnName()
        {
            string name = MakeName(mDefaultIndex);

            // Skips names that are already taken. Example: counter 1 and an existing "Column1"
            // gives "Column2" with the counter at 2; it is then bumped to 3, so the next call
            // starts at "Column3".
            while (mColumns.Any(x=> string.Equals(name, x.ColumnName, StringComparison.Ordinal)))
                name = MakeName(++mDefaultIndex);

            mDefaultIndex++;

            return name;
        }

        public IEnumerator<Column> GetEnumerator()
        {
            return mColumns.GetEnumerator();
        }
    }
}
