/*
 * Displays one perk's countdown as an icon, a whole-second label and an optional blink near
 * expiry. Setting TimeLeft clamps it at zero, re-enables the component when the time is positive
 * and restarts the blink when the time grows. Update can count down by itself and disables the
 * component once time runs out, which stops its per-frame calls until the time is set again.
 * LateUpdate refreshes the icon alpha and the label.
 */
using UnityEngine;

namespace DraviDex.UI
{
    public class UIPerk : MonoBehaviour
    {
        public UISprite perkIcon;
        public UILabel timeLabel;

        /// <summary>
        /// Gives alpha over seconds since blinking began: fully visible at 0 and invisible at 0.5.
        /// </summary>
        public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f));
        /// <summary>
        /// Blinking runs while TimeLeft is above x and at most y. The default zero range never
        /// matches, so by default the icon never blinks.
        /// </summary>
        public Vector2 blinkInterval = Vector2.zero;

        /// <summary>
        /// A value of zero or below means the current blink has not started.
        /// </summary>
        private float _blinkStartTime = -1f;

        public bool updateTime = false;
        [SerializeField]
        private float _timeLeft;

        #region Properties
        public string SpriteName
        {
            get
            {
                return this.perkIcon != null ? perkIcon.spriteName : null;
            }

            set
            {
                if (this.perkIcon != null) perkIcon.spriteName = value;
            }
        }
        
        public float TimeLeft
        {
            get
            {
                return this._timeLeft;
            }

            set
            {
                float target = Mathf.Max(0f, value);

                if (target > 0 && this.enabled == false)
                {
                    this.enabled = true;
                }

                // For example, raising the time from 2 to 10 restarts the blink and restores full
                // alpha.
                if (this._timeLeft >= 0f && target > this._timeLeft)
                {
                    this.OnTimeExtended();
                }

                this._timeLeft = target;
            }
        }

        public bool IsActive
        {
            get { return this._timeLeft > 0f; }
        }
        #endregion

        #region MonoBehaviour
        public void OnEnable()
        {
            if(this.perkIcon != null)
            {
                this.perkIcon.alpha = 1f;
            }
        }
        #endregion

        #region MonoBehaviour

        public void Update()
        {
            if (this.updateTime && this.TimeLeft >= 0f)
            {
                this.TimeLeft -= Time.deltaTime;
            }

            // Disables itself at zero time; the TimeLeft setter turns it back on when positive
            // time arrives.
            this.enabled = this.IsActive;
        }
        #endregion

        public void LateUpdate()
        {
            this.RefreshPerkIcon();
            this.RefreshTimeLabel();
        }

        private void RefreshPerkIcon()
        {
            if (this.perkIcon == null) return;

            if (this.TimeLeft > blinkInterval.x && TimeLeft <= blinkInterval.y)
            {
                if (this._blinkStartTime <= 0f)
                {
                    this._blinkStartTime = Time.realtimeSinceStartup;
                }

                // Uses real time, so the blink still advances when the game's time scale is zero.
                this.perkIcon.alpha = this.alphaCurve.Evaluate(Time.realtimeSinceStartup - this._blinkStartTime);
            }
        }

        private void RefreshTimeLabel()
        {
            if (this.timeLabel == null) return;

            // Rounded up, so 2.1 seconds shows 3, and the label reads 0 only when no time is left.
            this.timeLabel.text = string.Format("{0:0}", Mathf.CeilToInt(this.TimeLeft));
        }

        private void OnTimeExtended()
        {
            // The next entry into the blink window starts the curve from its beginning again.
            this._blinkStartTime = -1f;

            if (this.perkIcon != null)
            {
                this.perkIcon.alpha = 1f;
            }
        }
    }
}
