/*
 * Serializable snapshot of a table: one line of column names plus any number of data lines, in a
 * form Unity can store in a field.
 */
using System;

namespace BRARIMEX.Data {

    [Serializable]
    public class SerializedTable {
        /// <summary>
        /// Column names.
        /// </summary>
        public SerializedLine header;

        /// <summary>
        /// Data per line.
        /// </summary>
        public SerializedLine[] lines;

        public SerializedTable() { header = new SerializedLine(); lines = new SerializedLine[0]; }
        public SerializedTable(params SerializedLine[] lines) { header = new SerializedLine(); this.lines = lines ?? new SerializedLine[0]; }
        /// <summary>
        /// Unlike the other two constructors, this one stores a null header or null lines as given.
        /// </summary>
        public SerializedTable(SerializedLine header, params SerializedLine[] lines) { this.header = header; this.lines = lines; }
    }

}
