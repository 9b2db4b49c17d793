/*
 * MonoContext whose properties live in the Context dictionary, with a dirty flag checked once per
 * frame. Subclasses prepare in Setup, which Awake calls, and do deferred work in OnDirty; SetDirty
 * requests that work and LateUpdate runs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UniBinding
{
    /// <summary>
    /// Helper class that simplifies implementing property update handling
    /// </summary>
    public class ViewModel : MonoContext
    {
        [SerializeField]
        private bool _isDirty;

        protected ViewModel()
        {
            Context = new Dictionary<string, object>();
        }

        public static ViewModel GetViewModel(GameObject target)
        {
            return GetViewModel<ViewModel>(target);
        }

        public static T GetViewModel<T>(GameObject target) where T : ViewModel
        {
            // Searches target and its children, inactive ones included, and adds a new component
            // to target itself only when none is found.
            var model = target.GetComponentsInChildren<T>(true).FirstOrDefault();
            if (model == default(T))
            {
                model = target.AddComponent<T>();
            }
            return model;
        }

        public Dictionary<string, object> Context { get; private set; }

        #region Dirty control handling

        public bool IsDirty
        {
            get { return this._isDirty; }
            protected set { this._isDirty = value; }
        }

        public virtual void Awake()
        {
            Setup();
        }

        public virtual void Start() { }
        public virtual void OnEnable() { }
        public virtual void OnDisable() { }

        public virtual void LateUpdate()
        {
            if (!IsDirty)
            {
                return;
            }
            // The flag is cleared before OnDirty runs, so any number of SetDirty calls in one
            // frame give a single OnDirty, and a SetDirty made inside OnDirty runs it again in the
            // next frame.
            IsDirty = false;
            OnDirty();
        }

        public void SetDirty()
        {
            IsDirty = true;
        }

        #endregion Dirty control handling

        #region DataContext handling

        public override bool Exist(string propertyName)
        {
            return Context.ContainsKey(propertyName);
        }

        public override object GetValue(string propertyName)
        {
            if (!Exist(propertyName))
            {
                // Reading an unknown name throws, so the value must be seeded first, as
                // MonoContext.Bind does.
                throw new Exception(string.Format("Property with name '{0}' not exist.", propertyName));
            }
            return Context[propertyName];
        }

        public override void SetValue(string propertyName, object value)
        {
            object lastValue;
            Context.TryGetValue(propertyName, out lastValue);
            Context[propertyName] = value;
            // object.Equals treats equal boxed values, such as two 5s, as unchanged, so only real
            // changes notify views.
            if (!object.Equals(lastValue, value))
            {
                OnPropertyChanged(propertyName);
            }
        }

        #endregion DataContext handling

        protected virtual void Setup() { }
        protected virtual void OnDirty() { }
    }
}
