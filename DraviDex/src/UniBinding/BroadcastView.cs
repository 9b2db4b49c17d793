/*
 * A view that sends lists of messages when its bound value changes, increases or decreases. On a
 * change it sends only the changed list; on an increase or decrease it runs the base handler
 * first, then sends the matching list. At Awake the base view sets up first, then every message in
 * all three lists gets this game object as its default receiver.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UniBinding
{
    public class BroadcastView : View
    {
        #region Public Fields
        public List<Message> onViewChanged = new List<Message>();
        public List<Message> onViewIncreased = new List<Message>();
        public List<Message> onViewDecreased = new List<Message>();
        #endregion

        #region Public Methods
        public override void Awake()
        {
            base.Awake();

            // Bind message invokation events to this object
            foreach (var mMessage in GetMessages())
            {
                mMessage.SetDefaultReceiver(gameObject);
            }
        }

        /// <summary>
        /// Unlike the increase and decrease overrides, this skips the base handler; the value is
        /// ignored and messages go out in list order.
        /// </summary>
        protected override void OnViewChanged(object value)
        {
            if (onViewChanged != null)
            {
                foreach (var mMessage in onViewChanged)
                {
                    mMessage.Send();
                }
            }
        }

        /// <summary>
        /// Base increase handling runs before any increase message is sent.
        /// </summary>
        protected override void OnViewIncreased(object value)
        {
            base.OnViewIncreased(value);
            if (onViewIncreased != null)
            {
                foreach (var mMessage in onViewIncreased)
                {
                    mMessage.Send();
                }
            }
        }

        /// <summary>
        /// Base decrease handling runs before any decrease message is sent.
        /// </summary>
        protected override void OnViewDecreased(object value)
        {
            base.OnViewDecreased(value);
            if (onViewDecreased != null)
            {
                foreach (var mMessage in onViewDecreased)
                {
                    mMessage.Send();
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Yields lazily in a fixed order: changed, then increased, then decreased; a message
        /// placed in two lists is yielded twice.
        /// </summary>
        private IEnumerable<Message> GetMessages()
        {
            foreach (var mMessage in onViewChanged)
            {
                yield return mMessage;
            }
            foreach (var mMessage in onViewIncreased)
            {
                yield return mMessage;
            }
            foreach (var mMessage in onViewDecreased)
            {
                yield return mMessage;
            }
        }
        #endregion
    }
}
