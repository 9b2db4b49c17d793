using System;
using UnityEngine;

namespace UniBinding
{
    [Serializable]
    public class Message
    {
        public bool enabled;

        public GameObject receiver;

        public bool enableReceiver;

        public string function;

        public bool children;

        public SendMessageOptions options = SendMessageOptions.DontRequireReceiver;

        /// <summary>
        /// Send this message using set receiver.
        /// </summary>
        public void Send()
        {
            Send(receiver);
        }

        /// <summary>
        /// Send this message using specified object.
        /// </summary>
        public void Send(GameObject pReceiver)
        {
            // Nothing happens when there is no receiver or the message is disabled.
            if (pReceiver == null || !enabled) return;

            // Activates an inactive receiver first when enableReceiver is set.
            if (enableReceiver && !NGUITools.GetActive(pReceiver)) NGUITools.SetActive(pReceiver, true);

            if (!string.IsNullOrEmpty(function))
            {
                // `children` broadcasts to the receiver and all its descendants. In both cases
                // `options` says whether a missing handler is an error.
                if (children)
                    pReceiver.BroadcastMessage(function, options);
                else
                    pReceiver.SendMessage(function, options);
            }
        }
    }
}
