/*
 * A binding view that animates a widget when its bound value rises or falls. The widget pulses in
 * scale along scaleCurve and tints toward increasedColor or decreasedColor along colorCurve. One
 * coroutine adds frame time to elapsedTime from enable onward. Each Play starts another coroutine
 * that resets elapsedTime to zero, samples the curves until their last key, then applies the final
 * sample. Scale and color are relative to the values the widget had in Awake.
 */
using System.Collections;
using UnityEngine;

namespace DraviDex.UI
{
    public class UIWidgetViewChange : UniBinding.View
    {
        public enum AnimationType
        {
            None,
            OnlyScale,
            OnlyColor,
            ScaleAndColor
        }

        private Color _fromColor = Color.white;
        /// <summary>
        /// Holds the highest colorCurve value seen in the current play; Play resets it.
        /// </summary>
        private float _maxColorFactor;
        private Vector3 _fromScale = Vector3.one;
        private Color _toColor = Color.white;
        private Coroutine _animationCoroutine;

        public UIWidget widget;
        public float elapsedTime;
        public bool playNow;

        /// <summary>
        /// The default pulse scales to 1 at 0s, 1.2 at 0.25s and back to 1 at 0.5s; the color curve
        /// likewise rises from 0 to 1 and back over the same times.
        /// </summary>
        public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0.0f, 1.0f),
            new Keyframe(0.25f, 1.2f), new Keyframe(0.50f, 1.0f));
        public AnimationCurve colorCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f),
            new Keyframe(0.25f, 1.0f), new Keyframe(0.50f, 0.0f));

        public Color decreasedColor = Color.red;
        public Color increasedColor = Color.green;
        public AnimationType animationType = AnimationType.ScaleAndColor;
        public bool ignoreTimeScale = true;

        private static readonly WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();

        public override void Awake()
        {
            base.Awake();

            if (widget == null)
                return;

            _fromColor = widget.color;
            _fromScale = widget.transform.localScale;
        }

        public override void OnEnable()
        {
            base.OnEnable();

            StartCoroutine(TimeUpdateCoroutine());
        }

        public void Update()
        {
            // Setting playNow triggers one play on the next frame, and the flag clears itself.
            if (playNow)
            {
                playNow = false;
                Play();
            }
        }

        public void Play()
        {
            // int.MinValue makes the first curve sample count as rising.
            _maxColorFactor = int.MinValue;

            if ((object) _animationCoroutine != null)
            {
                StopCoroutine("AnimationCoroutine");
                _animationCoroutine = null;
            }

            StartCoroutine(AnimationCoroutine());
        }

        public void Play(Color color)
        {
            _toColor = color;
            Play();
        }

        private void UpdateCurves()
        {
            switch (animationType)
            {
                case AnimationType.OnlyScale:
                    UpdateScale();
                    break;
                case AnimationType.OnlyColor:
                    UpdateColor();
                    break;
                case AnimationType.ScaleAndColor:
                    UpdateColor();
                    UpdateScale();
                    break;
                case AnimationType.None:
                    break;
            }
        }

        private void UpdateColor()
        {
            if (widget == null)
                return;

            Color from, to;
            float factor = colorCurve.Evaluate(elapsedTime);
            // Either branch yields the color that lies factor of the way from the starting color
            // to the target. With the default curves, the widget is fully the target color at
            // 0.25s and back to its own color at 0.5s.
            if (factor > _maxColorFactor)
            {
                from = _toColor;
                to = _fromColor;
                _maxColorFactor = factor;
            }
            else
            {
                from = _fromColor;
                to = _toColor;
                factor = 1.0f - factor;
            }

            widget.color = Color.Lerp(to, from, factor);
        }

        private void UpdateScale()
        {
            if (widget == null)
                return;

            float modifier = scaleCurve.Evaluate(elapsedTime);
            // With the default curve at 0.25s, a scale of (1,1,1) becomes (1.2,1.2,1.2).
            widget.transform.localScale = _fromScale * modifier;
        }

        private IEnumerator TimeUpdateCoroutine()
        {
            while (!HasStarted)
                yield return WaitForEndOfFrame;

            float mLastUpdateTime = Time.realtimeSinceStartup;

            while (enabled)
            {
                float mCurrentTime = Time.realtimeSinceStartup;
                // The real-time difference keeps the animation running while Time.timeScale is
                // zero; otherwise Unity's smoothed, scaled delta is used.
                float mDeltaTime = ignoreTimeScale
                    ? mCurrentTime - mLastUpdateTime
                    : Time.smoothDeltaTime;
                elapsedTime += mDeltaTime;
                mLastUpdateTime = mCurrentTime;
                yield return WaitForEndOfFrame;
            }
        }

        private IEnumerator AnimationCoroutine()
        {
            elapsedTime = 0.0f;

            // Both curves need at least one key, or indexing at length - 1 fails.
            Keyframe mLastColorFrame = colorCurve[colorCurve.length - 1];
            Keyframe mLastScaleFrame = scaleCurve[scaleCurve.length - 1];
            float mMaxTime = Mathf.Max(mLastColorFrame.time, mLastScaleFrame.time);

            while (elapsedTime < mMaxTime)
            {
                UpdateCurves();
                yield return WaitForEndOfFrame;
            }

            // A final sample at the exact end time leaves the widget at the curves' end values
            // rather than the last frame's partial value.
            elapsedTime = mMaxTime;
            UpdateCurves();

            _animationCoroutine = null;
        }

        protected override void OnViewChanged(object value)
        {
        }

        protected override void OnViewIncreased(object value)
        {
            base.OnViewIncreased(value);
            Play(increasedColor);
        }

        protected override void OnViewDecreased(object value)
        {
            base.OnViewDecreased(value);

            if (widget == null)
                return;

            Play(decreasedColor);
        }
    }
}
