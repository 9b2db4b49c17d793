/*
 * Shows notifications one at a time in a single window, filling header, message, button, icon and
 * reaction from a NotifyContext. Display feeds the primary queue directly, while Enqueue only
 * collects items until Play moves them into the auto queue. GetNext empties the primary queue
 * first. A close reported through Executed opens the next item unless IsPaused is set, so React,
 * Pause and Continue steer the sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALTANIX;
using UnityEngine;

namespace DraviDex.UI
{
    public class NotifyWindow : UIWindow
    {
        /// <summary>
        /// Items added by Enqueue wait here until Play, and GetNext cannot see them before then.
        /// </summary>
        private readonly List<NotifyContext> mContexts = new List<NotifyContext>();
        private readonly Queue<NotifyContext> mAutoQueue = new Queue<NotifyContext>();
        private readonly Queue<NotifyContext> mPrimaryQueue = new Queue<NotifyContext>();

        public Layout layout = new Layout();

        public NotifyContext Current { get; private set; }

        public Action Reaction { get; set; }

        public string HeaderText
        {
            get
            {
                return layout != null && layout.header != null ? layout.header.text : null;
            }
            set
            {
                if (layout != null && layout.header != null)
                    layout.header.text = value;
            }
        }

        public string MessageText
        {
            get
            {
                return layout != null && layout.message != null ? layout.message.text : null;
            }
            set
            {
                if (layout != null && layout.message != null)
                    layout.message.text = value;
            }
        }

        public string ButtonText
        {
            get
            {
                return layout != null && layout.buttonText != null ? layout.buttonText.text : null;
            }
            set
            {
                if (layout == null || layout.buttonText == null)
                    return;

                // Null or empty text hides the button object, and any other text shows it again.
                if (string.IsNullOrEmpty(value))
                    NGUITools.SetActive(layout.buttonObject, false);
                else if (!NGUITools.GetActive(layout.buttonObject))
                    NGUITools.SetActive(layout.buttonObject, true);

                layout.buttonText.text = value;
            }
        }

        public string SpriteName
        {
            get
            {
                return layout != null && layout.iconSprite != null ? layout.iconSprite.spriteName : null;
            }
            set
            {
                if (layout == null || layout.iconSprite == null)
                    return;

                // An empty name disables the icon sprite rather than showing a blank one.
                layout.iconSprite.enabled = !string.IsNullOrEmpty(value);
                layout.iconSprite.spriteName = value;
            }
        }

        public bool IsPaused { get; private set; }

        public override void Awake()
        {
            base.Awake();
            // Every close reported through Executed can advance the queues through OnExecuted.
            Executed += OnExecuted;
        }

        public void Enqueue(params NotifyContext[] notifications)
        {
            mContexts.AddRange(notifications);
        }

        public void Display(params NotifyContext[] notifications)
        {
            // OrderBy on Priority sorts in ascending order, so priorities 3, 1, 2 are shown as 1,
            // 2, 3, and equal priorities keep their call order.
            foreach (NotifyContext context in notifications.OrderBy(x => x.Priority))
                mPrimaryQueue.Enqueue(context);

            // While the window is open, new items wait for the current one to close.
            if (!IsActive)
                MoveNext();
        }

        public void Populate(NotifyContext notifyContext)
        {
            HeaderText = notifyContext.HeaderText;
            MessageText = notifyContext.MessageText;
            ButtonText = notifyContext.ButtonText;
            SpriteName = notifyContext.SpriteName;
            Reaction = notifyContext.Reaction;
        }

        public void Play()
        {
            foreach (NotifyContext context in mContexts.OrderBy(x => x.Priority))
                mAutoQueue.Enqueue(context);
            // Cleared so that a second Play does not show the same items again.
            mContexts.Clear();

            if (!IsActive)
                MoveNext();
        }

        public void Pause()
        {
            // Set before closing so the close does not advance; Continue then shows the next
            // queued item, not the one that was open.
            IsPaused = true;
            CloseWindow();
        }

        public void Continue()
        {
            IsPaused = false;
            MoveNext();
        }

        public void MoveNext()
        {
            Current = GetNext();

            // With both queues empty, Current becomes null and the window is left as it is.
            if (Current == null)
                return;

            // Closed as paused, so the close handler does not move on past the item taken above.
            if (IsActive)
            {
                var paused = IsPaused;
                IsPaused = true;
                CloseWindow();
                IsPaused = paused;
            }

            Populate(Current);
            OpenWindow();
        }

        public void React()
        {
            if (Reaction != null)
                Reaction();

            // Closing after the reaction lets OnExecuted open the next item unless the window is
            // paused.
            CloseWindow();
        }

        private NotifyContext GetNext()
        {
            // Primary items always come before auto items, whatever their priorities.
            return mPrimaryQueue.Count > 0 ? mPrimaryQueue.Dequeue() :
                mAutoQueue.Count > 0 ? mAutoQueue.Dequeue() : null;
        }

        private void OnExecuted(UIWindow window, WindowAction action)
        {
            // Only closes count here; other actions are ignored.
            if (!IsPaused && action == WindowAction.CloseWindow)
                MoveNext();
        }

        /// <summary>
        /// Serializable, so Unity can store these widget references on the window.
        /// </summary>
        [Serializable]
        public class Layout
        {
            public UILabel header;
            public UILabel message;
            public GameObject buttonObject;
            public UILabel buttonText;
            public UISprite iconSprite;
        }

        public class NotifyContext : IEquatable<NotifyContext>, IComparable<NotifyContext>
        {
            public int Priority { get; set; }
            public string HeaderText { get; set; }
            public string MessageText { get; set; }
            public string ButtonText { get; set; }
            public string SpriteName { get; set; }
            public Action Reaction { get; set; }

            public static int Compare(NotifyContext x, NotifyContext y)
            {
                if (x.Priority == y.Priority)
                    return 0;

                // Higher priority sorts first: Priority 5 against 2 returns -1. Neither argument
                // may be null.
                return x.Priority < y.Priority ? 1 : -1;
            }

            public bool Equals(NotifyContext other)
            {
                if (other == null)
                    return false;

                // Equality covers only the four text fields; Priority and Reaction are ignored.
                return HeaderText == other.HeaderText && MessageText == other.MessageText &&
                       ButtonText == other.ButtonText && SpriteName == other.SpriteName;
            }

            public int CompareTo(NotifyContext other)
            {
                return Compare(this, other);
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as NotifyContext);
            }
        }
    }
}
