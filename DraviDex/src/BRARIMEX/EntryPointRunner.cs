using UnityEngine;

namespace BRARIMEX {

    /// <summary>
    /// Initializes components marked with EntryPointAttribute when this MonoBehaviour type is first used.
    /// </summary>
    public sealed class EntryPointRunner : MonoBehaviour {

        /// <summary>
        /// The static constructor runs once, when the type is first used, so Execute runs only once
        /// per domain load.
        /// </summary>
        static EntryPointRunner() {
            EntryPointAttribute.Execute();
        }

    }
}
