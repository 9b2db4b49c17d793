using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace BRARIMEX.Data {

    public class UTableCodecCSV : UTableTextCodec {
        /// <summary>
        /// Settings used to convert between CSV text and Table.
        /// </summary>
        [SerializeField] private CSVSettings _settings = new CSVSettings();

        /// <summary>
        /// Determine how to parse CSV to Table and vice versa.
        /// </summary>
        [Serializable]
        public class CSVSettings {
            /// <summary>
            /// Is the first row in CSV used to identify column names.
            /// </summary>
            public bool headers;
            /// <summary>
            /// Both separators are regular expressions: "\\r\\n" matches CR LF when splitting, and
            /// Regex.Unescape turns them into literal text when writing.
            /// </summary>
            public string lineEnd = "\\r\\n";
            public string columnEnd = ";";
        }

        public CSVSettings Settings { get { return _settings; } private set { _settings = value; } }

        /// <summary>
        /// Serializes a dataTable to the CSV format with the global columnEnd and lineEnd separators.
        /// </summary>
        /// <param name="table">The dataTable to serialize.</param>
        /// <returns>The serialized dataTable String.</returns>
        public override string Serialize(Table table) {
            if (table == null)
                return string.Empty;

            StringBuilder builder = new StringBuilder();

            if (Settings.headers)
                builder.Append(CreateLine(table.Columns.Select(x => x.ColumnName).ToArray()));

            foreach (var row in table.Rows) {
                // Every cell is cast to string, so cells must already be strings.
                builder.Append(CreateLine(row.Select(x => (string)x).ToArray()));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Deserializes the supplied dataString using the global columnEnd and lineEnd separators.
        /// </summary>
        /// <param name="data">The data to deserialize.</param>
        /// <returns>The deserialized dataTable.</returns>
        public override Table Deserialize(string data) {
            Table table = new Table();
            // Splitting on a pattern means separators with regex meta-characters such as "|" or
            // "." must be escaped.
            string[] lines = Regex.Split(data, Settings.lineEnd);

            for (int i = 0; i < lines.Length; ++i) {
                string[] cells = Regex.Split(lines[i], Settings.columnEnd);

                // Skips blank lines, including the empty piece after a final line break.
                if (cells.All(string.IsNullOrEmpty)) continue;

                string[] line = Regex.Split(lines[i], Settings.columnEnd);

                // Only line 0 can be the header; a blank first line means no header is read.
                if (i == 0 && Settings.headers) {
                    foreach (var column in line)
                        table.Columns.Add(column);
                }
                else {
                    while (line.Length > table.Columns.Count)
                        table.Columns.Add();
                    table.Rows.Add(line);
                }
            }
            return table;
        }

        public string CreateLine(string[] values) {
            // Each line gets a separator at its end, the last one too.
            return string.Join(Regex.Unescape(Settings.columnEnd), values) + Regex.Unescape(Settings.lineEnd);
        }
    }
}
