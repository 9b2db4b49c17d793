/*
 * Base component for stores that save and load a whole Table.
 */
using UnityEngine;

namespace BRARIMEX.Data {

    public abstract class UTableDataSource : MonoBehaviour {
        public abstract void Save(Table table);
        public abstract Table Load();
    }

}
