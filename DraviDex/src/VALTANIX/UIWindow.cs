/*
 * Unity component for a UI window that opens, closes, toggles or is destroyed by setting its root
 * GameObject active through NGUITools. Each window adds itself to a static list in Awake and
 * removes itself in OnDestroy, so the static lookups find only windows that have woken and are not
 * yet destroyed. Entries attach to a window and forward their selections, which the window
 * re-raises as Selected with the entry ID; actions raise Executed. A disable marks the window
 * dirty, and a later LateUpdate calls OnDirty once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALTANIX {

    public class UIWindow : UnityEngine.MonoBehaviour {
        /// <summary>
        /// Shared by all windows and only ever incremented, so each call produces a higher number
        /// than the last.
        /// </summary>
        private static int mNextIndex = 1;
        private static readonly IList<UIWindow> Windows = new List<UIWindow>();
        private readonly HashSet<UIWindowEntry> mEntries = new HashSet<UIWindowEntry>();
        [UnityEngine.SerializeField] private string _windowName;
        [UnityEngine.SerializeField] private UnityEngine.GameObject _windowRoot;
        [UnityEngine.SerializeField] private bool _isDirty;

        public event WindowOptionEventHandler<UIWindow, int> Selected;
        public event WindowActionEventHandler<UIWindow> Executed;

        /// <summary>
        /// Lookups return the first match in registration order; names compare case-insensitively,
        /// so 'inventory' finds 'Inventory'.
        /// </summary>
        public static UIWindow GetWindow(int id) { return Windows.FirstOrDefault(x => x.WindowID == id); }
        public static UIWindow GetWindow(string windowName) { return Windows.FirstOrDefault(x => string.Equals(x.WindowName, windowName, StringComparison.OrdinalIgnoreCase)); }

        public static UIWindow OpenWindow(string name) { UIWindow window = GetWindow(name); return (window != null) ? window.OpenWindow() : null; }
        public static UIWindow CloseWindow(string name) { UIWindow window = GetWindow(name); if (window != null) { window.CloseWindow(); } return window; }

        /// <summary>
        /// Matches subclasses too, so GetWindow&lt;UIWindow&gt;() returns the first registered
        /// window of any type.
        /// </summary>
        public static T GetWindow<T>() where T : UIWindow { return Windows.FirstOrDefault(x => x is T) as T; }
        public static T GetWindow<T>(string windowName) where T : UIWindow { return Windows.FirstOrDefault(x => x is T && string.Equals(x.WindowName, windowName, StringComparison.OrdinalIgnoreCase)) as T; }

        public static T OpenWindow<T>() where T : UIWindow { T window = GetWindow<T>(); return window != null ? window.OpenWindow() as T : default(T); }
        public static T CloseWindow<T>() where T : UIWindow { T window = GetWindow<T>(); if (window != null) { window.CloseWindow(); } return window; }

        private static string GetNextName() { return string.Format("Window {0}", mNextIndex++); }

        /// <summary>
        /// Skips names already taken; e.g. with 'Window 1' registered and the counter at 1, this
        /// returns 'Window 2' and leaves the counter at 3.
        /// </summary>
        private static string GetUniqueName() {
            string name = GetNextName();
            while (GetWindow(name) != null)
                name = GetNextName();
            return name;
        }

        public int WindowID { get; private set; }

        public string WindowName { get { return _windowName; } set { _windowName = value; } }
        public UnityEngine.GameObject WindowRoot { get { return _windowRoot; } set { _windowRoot = value; } }
        [UnityEngine.SerializeField] private bool _disableOnStart = true;
        public bool DisableOnStart { get { return _disableOnStart; } set { _disableOnStart = value; } }
        public bool IsDirty { get { return _isDirty; } protected set { _isDirty = value; } }

        public bool IsActive { get { return NGUITools.GetActive(WindowRoot); } }
        public ICollection<UIWindowEntry> Entries { get { return mEntries; } }

        public virtual void Awake() {
            // WindowID stays 0 until Awake runs.
            WindowID = GetInstanceID();
            Windows.Add(this);

            if (WindowRoot == null)
                WindowRoot = gameObject;

            // Only a null name takes the GameObject name; an empty name is kept until Start
            // replaces it with a generated one.
            if (WindowName == null)
                WindowName = name;
        }

        public virtual void Start() {
            if (string.IsNullOrEmpty(WindowName))
                WindowName = GetUniqueName();

            // Closing raises Executed with CloseWindow, so handlers subscribed before Start see
            // it.
            if (DisableOnStart)
                CloseWindow();
        }

        public virtual void OnEnable() { }

        /// <summary>
        /// Unity does not call LateUpdate while this component is disabled, so OnDirty runs on the
        /// first LateUpdate after it is enabled again.
        /// </summary>
        public virtual void OnDisable() { SetDirty(); }

        public virtual void LateUpdate() {
            if (!IsDirty)
                return;

            // The flag is cleared before OnDirty, so an override can call SetDirty to ask for
            // another pass on the next frame.
            IsDirty = false;
            OnDirty();
        }

        public virtual void OnDestroy() {
            Windows.Remove(this);
        }

        /// <summary>
        /// The ID is passed on unchecked, so it need not belong to an attached entry.
        /// </summary>
        public void SelectEntry(int entryID) {
            OnSelected(entryID);
        }
        public UIWindow ExecuteAction(WindowAction action) {
            switch (action) {
                case WindowAction.None:
                    break;
                case WindowAction.OpenWindow:
                    NGUITools.SetActive(WindowRoot, true);
                    OnExecuted(WindowAction.OpenWindow);
                    break;
                case WindowAction.CloseWindow:
                    NGUITools.SetActive(WindowRoot, false);
                    OnExecuted(WindowAction.CloseWindow);
                    break;
                case WindowAction.SwitchWindow:
                    // Toggles through OpenWindow or CloseWindow, so Executed fires twice: first
                    // with OpenWindow or CloseWindow, then with SwitchWindow.
                    if (!NGUITools.GetActive(WindowRoot))
                        OpenWindow();
                    else
                        CloseWindow();
                    OnExecuted(WindowAction.SwitchWindow);
                    break;
                case WindowAction.DestroyWindow:
                    // WindowRoot may be this same GameObject; both are passed so that a separate
                    // root is removed as well.
                    NGUITools.Destroy(gameObject);
                    NGUITools.Destroy(WindowRoot);
                    OnExecuted(WindowAction.DestroyWindow);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("action", "action = " + action);
            }
            return this;
        }

        public UIWindow OpenWindow() { return ExecuteAction(WindowAction.OpenWindow); }
        public UIWindow CloseWindow() { return ExecuteAction(WindowAction.CloseWindow); }
        public void DestroyWindow() { ExecuteAction(WindowAction.DestroyWindow); }
        public UIWindow SwitchWindow() { return ExecuteAction(WindowAction.SwitchWindow); }

        public UIWindowEntry GetEntry(int id) { return Entries.FirstOrDefault(x => x.ID == id); }

        public void SetDirty() { IsDirty = true; }

        /// <summary>
        /// Attaching the same entry twice returns null and adds no second handler; disposing the
        /// returned object undoes the attach.
        /// </summary>
        public IDisposable Attach(UIWindowEntry entry) {
            if (Entries.Contains(entry))
                return null;

            Entries.Add(entry);
            entry.Selected += OnEntrySelected;
            return new Detachment(this, entry);
        }

        protected virtual void OnDirty() {
        }

        private void OnEntrySelected(UIWindowEntry sender) {
            OnSelected(sender.ID);
        }
        private void OnSelected(int optionid) {
            if (Selected != null)
                Selected(this, optionid);
        }
        private void OnExecuted(WindowAction action) {
            if (Executed != null)
                Executed(this, action);
        }

        /// <summary>
        /// Keeps the window and the entry so that Dispose can remove the entry from the set and
        /// unsubscribe the same handler that Attach added.
        /// </summary>
        private class Detachment : IDisposable {
            private readonly UIWindow mWindow;
            private readonly UIWindowEntry mEntry;

            public Detachment(UIWindow window, UIWindowEntry entry) {
                mWindow = window;
                mEntry = entry;
            }

            public void Dispose() {
                mWindow.Entries.Remove(mEntry);
                mEntry.Selected -= mWindow.OnEntrySelected;
            }
        }
    }
}
