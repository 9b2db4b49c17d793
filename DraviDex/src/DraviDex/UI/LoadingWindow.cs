/*
 * A loading dialog with a progress slider and a settable background sprite. StartTrace runs a
 * coroutine that copies a supplied progress value into the slider once per frame until a condition
 * fails, then raises Complete once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALTANIX;
using UnityEngine;

namespace DraviDex.UI
{
    public class LoadingWindow : UIDialogWindow
    {
        public UISprite background;
        public UISlider slider;

        public event Action<LoadingWindow> Complete;

        public bool AutoTrace { get; set; }

        public string SpriteName
        {
            get
            {
                return background != null ? background.spriteName : null;
            }
            set
            {
                if (background == null)
                    return;

                background.enabled = !string.IsNullOrEmpty(value);
                background.spriteName = value;
            }
        }

        public float Progress
        {
            get
            {
                return slider != null ? slider.sliderValue : 0.0f;
            }
            set
            {
                if (slider != null)
                    slider.sliderValue = value;
            }
        }

        public void StartTrace(Func<float> trace)
        {
            // The default condition stops once the slider reaches 1: if trace returns 0.4 the loop
            // goes on, and if it returns 1 the loop ends at the next frame's check.
            StartTrace(trace, () => Progress < 1.0f);
        }

        public void StartTrace(Func<float> trace, Func<bool> @while)
        {
            AutoTrace = true;
            StartCoroutine(TraceCoroutine(trace, @while));
        }

        public void StopTrace()
        {
            // This only stops the copying; the coroutine keeps checking its condition and still
            // raises Complete when the condition fails.
            AutoTrace = false;
        }

        private IEnumerator TraceCoroutine(Func<float> trace, Func<bool> @while)
        {
            while (@while())
            {
                if (AutoTrace)
                    Progress = trace();
                yield return new WaitForEndOfFrame();
            }

            OnComplete();
        }

        private void OnComplete()
        {
            if (Complete == null)
                return;

            Complete(this);
            // Handlers are removed after one call, so each later trace needs fresh subscriptions.
            Complete = null;
        }
    }
}
