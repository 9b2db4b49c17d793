/*
 * Unity component that keeps a live Table and mirrors it into a Unity-serialized SerializedTable
 * field, including in edit mode. OnEnable rebuilds the live Table from the stored snapshot only
 * when Table is null. OnDisable and SaveTable write the live Table back into the snapshot.
 */
using System.Linq;
using UnityEngine;

namespace BRARIMEX.Data {
    [ExecuteInEditMode]
    public class UTable : MonoBehaviour {
        [SerializeField, HideInInspector] private SerializedTable _tableData = new SerializedTable();

        public Table Table { get; set; }

        public void OnEnable() {
            if (Table == null)
                ReloadTable();
        }

        public void OnDisable() {
            _tableData = Serialize();
        }

        public SerializedTable Serialize() {
            return Table == null
                ? new SerializedTable()
                : new SerializedTable {
                    header = new SerializedLine { values = Table.Columns.Select(x => x.ColumnName).ToArray() },
                    lines = Table.Rows.Select(x => new SerializedLine { values = x.Select(y => (string)y).ToArray() })
                                   .ToArray()
                };
        }

        /// <summary>
        /// An existing Table is cleared and reused, so code holding a reference to it sees the new
        /// contents.
        /// </summary>
        public void PopulateTable(SerializedTable data) {
            if (Table == null)
                Table = new Table();
            else
                Table.Clear();

            Table.PopulateTable(data);
        }

        /// <summary>
        /// Builds a separate Table from the stored snapshot and leaves the Table property
        /// untouched.
        /// </summary>
        public Table CreateTable() {
            Table table = new Table();
            table.PopulateTable(_tableData);
            return table;
        }

        public void ReloadTable() {
            PopulateTable(_tableData);
        }

        public void SaveTable() {
            _tableData = Serialize();
        }
    }

}
