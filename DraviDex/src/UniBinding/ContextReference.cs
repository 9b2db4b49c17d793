/*
 * Forwards a data context to another MonoContext. Existence checks, reads and writes go to Remote,
 * and Remote's PropertyChanged events are raised again from this object. With no Remote, Exist is
 * false, GetValue returns null and SetValue does nothing.
 */
using System.ComponentModel;
using UnityEngine;

namespace UniBinding
{
    public class ContextReference : MonoContext
    {
        #region Fields

        [HideInInspector, SerializeField]
        private MonoContext _remote;

        #endregion

        #region Properties

        public MonoContext Remote
        {
            get { return _remote; }
            // Moves the PropertyChanged subscription from the old remote to the new one, so only
            // the current remote's changes are relayed. Assigning the same remote returns early,
            // which avoids a double subscription.
            set
            {
                if (value == _remote)
                {
                    return;
                }
                if (_remote != null)
                {
                    _remote.PropertyChanged -= OnRemotePropertyChanged;
                }
                _remote = value;
                if (_remote != null)
                {
                    _remote.PropertyChanged += OnRemotePropertyChanged;
                }
            }
        }

        #endregion

        #region Overrided methods

        public virtual void Awake()
        {
            // The serialized field is filled without going through the Remote setter, so a remote
            // set in the inspector is subscribed here.
            if (_remote != null)
            {
                _remote.PropertyChanged += OnRemotePropertyChanged;
            }
        }
        public override bool Exist(string propertyName)
        {
            return Remote != null && Remote.Exist(propertyName);
        }

        public override object GetValue(string propertyName)
        {
            return Remote != null ? Remote.GetValue(propertyName) : null;
        }

        public override void SetValue(string propertyName, object value)
        {
            if (Remote != null)
            {
                Remote.SetValue(propertyName, value);
            }
        }

        #endregion

        #region Private methods

        private void OnRemotePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the change under the remote's property name, so listeners on this
            // reference see the same name.
            OnPropertyChanged(e.PropertyName);
        }

        #endregion
    }
}
