using UnityEngine;

namespace VALTANIX {

    public static class UIWindowExtensions {
        /// <summary>
        /// Copies the window's object under the same parent, at the same local place, so several
        /// copies can be open at once; returns the copy's window of the same type.
        /// </summary>
        public static T Duplicate<T>(this T window) where T : UIWindow {
            GameObject copy = (GameObject)Object.Instantiate(window.gameObject);
            copy.transform.parent = window.transform.parent;
            copy.transform.localPosition = window.transform.localPosition;
            copy.transform.localRotation = window.transform.localRotation;
            copy.transform.localScale = window.transform.localScale;
            return copy.GetComponent<T>();
        }
    }
}
