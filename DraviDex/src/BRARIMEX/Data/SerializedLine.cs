/*
 * Holds one row of string values in a Unity-serializable array and enumerates them as strings. The
 * parameterless constructor starts with zero values rather than null.
 */
using System.Collections;
using System.Collections.Generic;

namespace BRARIMEX.Data {

    [System.Serializable]
    public class SerializedLine : IEnumerable, IEnumerable<string> {
        /// <summary>
        /// Values per line.
        /// </summary>
        public string[] values;

        public SerializedLine() { values = new string[0]; }
        public SerializedLine(params string[] values) { this.values = values; }

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both walk the same values
        /// array.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>
        /// Get number of values per line.
        /// </summary>
        public int Count { get { return values != null ? values.Length : 0; } }

        public IEnumerator<string> GetEnumerator() {
            foreach (string value in values)
                yield return value;
        }
    }

}
