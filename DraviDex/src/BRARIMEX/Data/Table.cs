/*
 * Groups a column collection and a row collection, each created with this table as its parent.
 * Cells live in the columns, and rows index into them.
 */
namespace BRARIMEX.Data
{
    public class Table
    {
        public Table()
        {
            Columns = new ColumnCollection(this);
            Rows = new RowCollection(this);
        }

        public ColumnCollection Columns { get; private set; }

        public RowCollection Rows { get; private set; }

        public void Clear()
        {
            // Columns are cleared first, so the loop in Rows.Clear finds no columns and the
            // removed Column objects keep their cells.
            Columns.Clear();
            Rows.Clear();
        }
    }
}
