/*
 * Selectable item inside a UIWindow: when the traced UI event matching eventType arises on its
 * GameObject, it raises Selected, sends its Message and runs windowAction on its window. If no
 * window is set, it finds the parent window in Awake, and it attaches to that window on each
 * enable.
 */
using System;
using UnityEngine;

namespace VALTANIX {

    public class UIWindowEntry : MonoBehaviour, IDisposable {
        public UIWindow window;
        public WindowAction windowAction;
        public UIEventType eventType = UIEventType.OnClick;
        public Message onSelected = new Message();
        private IDisposable _eventHandler;

        public event Event<UIWindowEntry> Selected;

        public virtual int ID { get; private set; }

        public virtual void Awake() {
            if (window == null)
                window = FindWindow();

            onSelected.SetDefaultReceiver(gameObject);
            UIEventTrace.Get(gameObject).EventTraced += OnEventTraced;
        }
        public virtual void Start() { }
        public virtual void OnEnable() {
            // Dropping the previous attachment first keeps a re-enable from holding a stale
            // handle; OnDisable leaves the entry attached while it is disabled.
            Dispose();
            if (window != null)
                _eventHandler = window.Attach(this);
        }
        public virtual void OnDisable() {
        }
        public void Dispose() {
            if (_eventHandler == null)
                return;

            _eventHandler.Dispose();
            _eventHandler = null;
        }

        protected UIWindow FindWindow() { return NGUITools.FindInParents<UIWindow>(gameObject); }

        private void OnSelected() {
            if (Selected != null)
                Selected(this);
            // Order matters: the window's Selected subscribers run before the Message is sent and
            // before windowAction, which may close or destroy the window.
            if (onSelected != null)
                onSelected.Send();
            if (window != null)
                window.ExecuteAction(windowAction);
        }

        private void OnEventTraced(UIEventTrace sender, UIEventType pEventType) {
            if (eventType == pEventType)
                OnSelected();
        }
    }

}
