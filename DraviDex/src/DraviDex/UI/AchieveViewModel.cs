/*
 * Presents one achievement as bindable UI values and keeps them in step with its data. Setting
 * AchievementData subscribes to the data's change notifications, copies the name and reward, and
 * calls SetDirty; OnDirty then recomputes progress, percentage and the two display flags from the
 * data. GetReward raises GettingReward only for a completed achievement and leaves payment to the
 * handler. DisplayInfo shows the description in a dialog.
 */
using DraviDex.Finances;
using DraviDex.Save;
using System;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using BRARIMEX;
using BRARIMEX.Payments;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;
using UniBinding;
using UnityEngine;

namespace DraviDex.UI
{
    public class AchieveViewModel : ViewModel
    {
        private readonly PropertyBind<string> mName;

        private readonly PropertyBind<int> mPercents;

        private readonly PropertyBind<int> mReward;

        private readonly PropertyBind<bool> mAnimate;

        private readonly PropertyBind<bool> mMinimize;

        private readonly PropertyBind<float> mProgress;

        /// <summary>
        /// Holds the current subscription to the data's change notifications. Assigning a new one
        /// disposes the previous one, so switching data leaves a single live subscription.
        /// </summary>
        private readonly SerialDisposable mEventHandler;

        private IAchievementData _achievementData;

        public AchieveViewModel()
        {
            this.mEventHandler = new SerialDisposable();

            this.Bind(ref this.mProgress, ReactiveTools.PropertyName(() => this.Progress), 0f);
            this.Bind(ref this.mPercents, ReactiveTools.PropertyName(() => this.Percents), 0);
            this.Bind(ref this.mName, ReactiveTools.PropertyName(() => this.Name), "N/A");
            this.Bind(ref this.mReward, ReactiveTools.PropertyName(() => this.Reward), 0);
            this.Bind(ref this.mAnimate, ReactiveTools.PropertyName(() => this.Animate), false);
            this.Bind(ref this.mMinimize, ReactiveTools.PropertyName(() => this.Minimize), false);
        }

        public event EventHandle<AchieveViewModel> GettingReward;

        public IAchievementData AchievementData
        {
            get { return this._achievementData; }
            set
            {
                if (value == null) throw new System.NullReferenceException("Achievement Data can't be null.");

                this._achievementData = value;
                // Later changes on the data call SetDirty, the same refresh step used right after
                // the copies below.
                this.mEventHandler.Disposable = value.OnPropertyChanged(SetDirty);
                // Name and Reward are copied only here, not in OnDirty, so later changes to them
                // on the data show only when the data is set again.
                this.Name = value.Name;
                this.Reward = value.Reward;
                this.SetDirty();
            }
        }

        public string Name
        {
            get { return this.mName; }
            set { this.mName.Set(value); }
        }

        public float Progress
        {
            get { return this.mProgress; }
            // The stored value is kept within 0..1, so 1.4 is stored as 1 and -0.2 as 0.
            set { this.mProgress.Set(Mathf.Clamp01(value)); }
        } 

        public int Percents
        {
            get { return this.mPercents; }
            set { this.mPercents.Set(Mathf.Clamp(value, 0, 100)); }
        }

        public int Reward
        {
            get { return this.mReward; }
            set { this.mReward.Set(value); }
        }

        public bool Animate
        {
            get { return this.mAnimate; }
            set { this.mAnimate.Set(value); }
        }

        public bool Minimize
        {
            get { return this.mMinimize; }
            set { this.mMinimize.Set(value); }
        }

        public void GetReward()
        {
            // Nothing is raised before completion. Whether the reward was already received is not
            // checked here but by the event's handler.
            if (this.AchievementData.IsComplete())
            {
                this.OnGettingReward();
            }
        }

        public void DisplayInfo()
        {
            string info = !string.IsNullOrEmpty(this.AchievementData.Description) ? this.AchievementData.Description : "No Description!";

            var window = VALTANIX.UIWindow.GetWindow<DescriptionWindow>();
            window.HeaderText = "Info";
            window.MessageText = info;
            window.ConfirmText = "Got it!";
            window.OpenWindow();
        }

        protected override void OnDirty()
        {
            base.OnDirty();

            // Float division gives the completed fraction. For example, 3 of 4 gives 0.75, and 7
            // of 5 gives 1.4, which the setter clamps to 1.
            this.Progress = (float)this.AchievementData.Progress / (float)this.AchievementData.Required;
            // Built from the already clamped Progress, so 0.75 becomes 75. A fraction of 0.999
            // floors to 99 rather than rounding to 100.
            this.Percents = Mathf.FloorToInt(this.Progress * 100f);
            // Animate and Minimize are never both true. Animate marks a completed, unclaimed
            // reward and Minimize a claimed one; both are false while incomplete.
            this.Animate = this.AchievementData.IsComplete() && !this.AchievementData.HasReceived;
            this.Minimize = this.AchievementData.IsComplete() && this.AchievementData.HasReceived;
        }

        private void OnGettingReward()
        {
            if (this.GettingReward != null)
            {
                this.GettingReward(this);
            }
        }

    }
}
