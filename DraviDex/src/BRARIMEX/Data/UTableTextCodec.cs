/*
 * Base component for converting a Table to text and text back into a Table.
 */
using UnityEngine;

namespace BRARIMEX.Data {

    public abstract class UTableTextCodec : MonoBehaviour, ITableTextCodec {

        public abstract string Serialize(Table table);
        public abstract Table Deserialize(string data);
    }
}
