/*
 * Fills a Table from a SerializedTable, adding the header columns first and then one row per line.
 */
namespace BRARIMEX.Data {

    public static class TableExtensions {

        public static void PopulateTable(this Table table, SerializedTable data) {
            foreach (var column in data.header)
                table.Columns.Add(column);

            foreach (var line in data.lines) {
                // Unnamed columns pad the table so a longer line fits, e.g. 4 values into 2
                // columns adds 2.
                while (table.Columns.Count < line.Count)
                    table.Columns.Add();

                table.Rows.Add(line.values);
            }
        }
    }

}
