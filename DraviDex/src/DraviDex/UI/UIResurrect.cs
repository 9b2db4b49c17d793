/*
 * Runs a tap race for resurrection: taps fill a slider that drains over time, and filling it
 * before a countdown ends wins. The first matching tap after enabling only starts the round,
 * recording the start time and restarting the timer. Later taps add to the slider while Update
 * drains it and fills the background by the elapsed fraction. Reaching 1 stops the timer and
 * reports a win; the timer elapsing reports a failure. Either outcome ends the round, so the next
 * tap starts a new one.
 */
using VALTANIX;
using BRARIMEX.Features.Timer;
using UnityEngine;
using System;

namespace DraviDex.UI
{
    public class UIResurrect : IgnoreTimeScale
    {
        #region Events

        /// <summary>
        /// Win Event.
        /// </summary>
        public Event<UIResurrect> Win;

        /// <summary>
        /// Fail Event.
        /// </summary>
        public Event<UIResurrect> Fail;

        #endregion

        /// <summary>
        /// Seconds.
        /// </summary>
        public float seconds = 5f;

        /// <summary>
        /// Recoil Rate.
        /// </summary>
        public float recoilRate = 10f;

        /// <summary>
        /// Slider fill rate.
        /// </summary>
        public float fillRate = 10f;

        /// <summary>
        /// UI Slider.
        /// </summary>
        public UISlider slider;

        /// <summary>
        /// UI Sprite : Display time left.
        /// </summary>
        public UISprite background;

        /// <summary>
        /// On success message.
        /// </summary>
        public Message onSuccess;

        /// <summary>
        /// On failure message.
        /// </summary>
        public Message onFail;

        /// <summary>
        /// Only UI events of this type count as taps; all other types are ignored.
        /// </summary>
        public UIEventType uiEvent = UIEventType.OnClick;

        private ITimer mTimer;
        /// <summary>
        /// Starts true, but OnEnable sets it false, so a round begins only with a tap.
        /// </summary>
        private bool mIsPlaying = true;
        private float mEnableTime;

        #region MonoBehaviour
        public void Awake()
        {
            onSuccess.SetDefaultReceiver(this.gameObject);
            onFail.SetDefaultReceiver(this.gameObject);

            UIEventTrace.Get(this.gameObject).EventTraced += this.OnEventTraced;

            var timer = new ExternalDuplexTimer();
            // When the round's time elapses without a win, the round fails.
            timer.Elapsed += (sender, time) => { this.OnFail(); };
            var service = UTickService.Get(gameObject);
            // The tick service ignores time scale, so the countdown still runs when the time scale
            // is zero.
            service.ConsiderTimeScale = false;
            service.Register(timer);
            this.mTimer = timer;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            slider.sliderValue = 0;         // start value
            background.fillAmount = 0;
            mIsPlaying = false;
        }

        /// <summary>
        /// A race left by disabling is stopped; on enable it waits for a first tap again.
        /// </summary>
        public void OnDisable()
        {
            this.mTimer.Stop();
        }

        public void Update()
        {
            this.UpdateRealTimeDelta();

            if (!this.mIsPlaying) return;

            // The slider drains recoilRate percent per real second; at 10 it loses 0.1 each
            // second.
            slider.sliderValue -= this.realTimeDelta * this.recoilRate / 100f;

            if (this.background != null)
            {
                // Fraction of the round elapsed, e.g. 2.5 s into a 5 s round gives 0.5.
                this.background.fillAmount = (this.realTime - this.mEnableTime) / seconds;
            }
        }
        #endregion
        
        public void Restart()
        {
            mEnableTime = Time.realtimeSinceStartup;
            this.mTimer.Interval = TimeSpan.FromSeconds(this.seconds);
            this.mTimer.Restart();
            mIsPlaying = true;
        }

        private void OnEventTraced(UIEventTrace sender, UIEventType eventType)
        {
            if (this.uiEvent != eventType) return;

            if (this.mIsPlaying)
            {
                // Each tap adds fillRate percent. With both rates at 10, a slider starting at 0
                // needs ten taps with no drain, and thirteen if the round has run 3 seconds.
                this.slider.sliderValue += this.fillRate / 100f;

                if (this.slider.sliderValue >= 1f)
                {
                    this.OnSuccess();
                }
            }
            else
            {
                // The starting tap adds no fill.
                this.Restart();
            }
        }

        private void OnSuccess()
        {
            // The timer is stopped first so it cannot also report a failure after the win.
            this.mTimer.Stop();
            this.mIsPlaying = false;

            if (this.Win != null)
            {
                this.Win(this);
            }

            this.onSuccess.Send();
        }

        private void OnFail()
        {
            this.mIsPlaying = false;

            if (this.Fail != null)
            {
                this.Fail(this);
            }

            this.onFail.Send();
        }
    }
}
