/*
 * Base component that mirrors one named property of a MonoContext. In Awake it finds its context
 * on itself or the nearest ancestor, and it stays subscribed to PropertyChanged while enabled. On
 * each change it reads the property and hands it to SetPropertyValue, which calls the subclass
 * hooks OnViewChanged and then OnViewIncreased or OnViewDecreased. Start does the first read,
 * raising events only if EnableFirstEvent is set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using BRARIMEX.Utility;
using UnityEngine;

namespace UniBinding
{
    public abstract class View : MonoBehaviour
    {
        /// <summary>
        /// Used when no ObjectComparer is assigned; it orders values by invariant-culture rules and
        /// treats null as smaller than any value.
        /// </summary>
        private static readonly IComparer DefaultComparer = new Comparer(CultureInfo.InvariantCulture);

        [SerializeField]
        private MonoContext _dataContext;

        [SerializeField]
        private string _propertyName;

        private IComparer _objectComparer;

        [SerializeField]
        private bool _enableFirstEvent = true;

        public object LastPropertyValue { get; private set; }

        public bool HasStarted { get; private set; }

        #region Properties

        public bool EnableFirstEvent
        {
            get { return this._enableFirstEvent; }
            private set { this._enableFirstEvent = value; }
        }

        public IComparer ObjectComparer
        {
            get { return this._objectComparer ?? View.DefaultComparer; }
            set { this._objectComparer = value; }
        }

        public MonoContext DataContext
        {
            get { return this._dataContext; }
            set
            {
                if (this._dataContext == value)
                {
                    return;
                }
                // The subscription moves from the old context to the new one only while the view
                // is enabled; a disabled view subscribes later in OnEnable.
                if (this._dataContext != null)
                {
                    this._dataContext.PropertyChanged -= OnPropertyChanged;
                }
                this._dataContext = value;
                if (enabled && value != null)
                {
                    this._dataContext.PropertyChanged += OnPropertyChanged;
                }
            }
        }

        public string PropertyName
        {
            get { return this._propertyName; }
            set { this._propertyName = value; }
        }

        #endregion Properties

        #region MonoBehaviour

        public virtual void Awake()
        {
            if (this.DataContext == null)
            {
                // This assigns the field rather than the setter, so no handler is added here;
                // OnEnable, which runs after Awake, does the subscribing.
                this._dataContext = FindDataContext();
            }
        }

        public virtual void Start()
        {
            this.HasStarted = true;

            if (this.DataContext == null)
            {
                Debug.LogWarning(String.Format("View-Model is not set on: {0}", GetHierarchy()));
                return;
            }
            Refresh(EnableFirstEvent);
        }

        public virtual void OnEnable()
        {
            if (this.DataContext != null)
            {
                this.DataContext.PropertyChanged += OnPropertyChanged;
            }
            // The first enable comes before Start, which does the initial refresh itself, so this
            // refresh happens only on later re-enables.
            if (HasStarted)
            {
                Refresh();
            }
        }

        public virtual void OnDisable()
        {
            if (this.DataContext != null)
            {
                this.DataContext.PropertyChanged -= OnPropertyChanged;
            }
        }

        #endregion MonoBehaviour

        #region View handling

        public void Refresh()
        {
            Refresh(true);
        }

        protected void Refresh(bool raiseEvents)
        {
            // Any exception from reading the property or from the hooks is logged with the
            // object's path and does not propagate.
            try
            {
                if (this.DataContext == null)
                {
                    return;
                }
                var value = this.DataContext[PropertyName];
                SetPropertyValue(value, raiseEvents);
            }
            catch (Exception e)
            {
                Debug.LogError(String.Format("Excpetion on {0}: {1}", GetHierarchy(), e));
            }
        }

        public bool SetPropertyValue(object value, bool raiseEvents = true)
        {
            // This compares references, so two equal boxed numbers count as a change. With
            // raiseEvents false, the value is only recorded and never reported.
            var hasChanged = value != LastPropertyValue;
            if (hasChanged)
            {
                if (raiseEvents)
                {
                    OnViewChanged(value);

                    int result;
                    try
                    {
                        result = ObjectComparer.Compare(value, LastPropertyValue);
                    }
                    catch
                    {
                        result = 0;
                    }

                    // A comparer that throws counts as 0, and a result of 0 or less goes to
                    // OnViewDecreased: with a last value of 3, a new 5 is an increase and a new 2
                    // a decrease, and going from null to 5 is an increase because null sorts
                    // lowest.
                    if (result > 0)
                    {
                        OnViewIncreased(value);
                    }
                    else
                    {
                        OnViewDecreased(value);
                    }
                }
                LastPropertyValue = value;
            }
            return hasChanged;
        }

        protected abstract void OnViewChanged(object value);

        protected MonoContext FindDataContext()
        {
            MonoContext result = null;
            // Checks this transform first and then each parent, stopping at the first one with a
            // MonoContext; the result is null if none is found up to the root.
            for (var t = transform; (t != null) && (result == null); result = t.GetComponent<MonoContext>(), t = t.parent) { }
            return result;
        }

        protected virtual void OnViewIncreased(object value) { }

        protected virtual void OnViewDecreased(object value) { }

        protected string GetHierarchy()
        {
            var trans = transform;
            var hierarchy = trans.name;
            while (trans.parent != null)
            {
                trans = trans.parent;
                hierarchy = trans.name + "/" + hierarchy;
            }
            // Yields a quoted slash path from the root, such as "Root/Panel/Label".
            return "\"" + hierarchy + "\"";
        }

        #endregion View handling

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to every property of the context reach this handler, so changes to other
            // names are ignored here.
            if (!String.Equals(PropertyName, e.PropertyName, StringComparison.InvariantCulture))
            {
                return;
            }
            SetPropertyValue(((IDataContext)sender)[PropertyName]);
        }
    }
}
