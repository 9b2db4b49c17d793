/*
 * Sends a configured Message when a chosen event occurs: Start, enable or disable of this
 * component, or a UI event reported by UIEventTrace on the same object. With repeat set it keeps
 * resending every msDelay milliseconds, measured in unscaled time when ignoreTimeScale is on, so
 * repeats continue while time scale is zero.
 */
using UnityEngine;

namespace VALTANIX {
    using System;

    using Object = UnityEngine.Object;

	[AddComponentMenu("VALTANIX/Control/Messanger")]
	public class UIMessenger : IgnoreTimeScale {
		float _nextRepeatTime;

		protected float TimeNow {
			get { return ignoreTimeScale ? realTime : Time.time; }
		}

		public int msDelay;
		public bool repeat = false;
		public UIEventType eventType;
		public bool ignoreTimeScale = true;

		public Message message = new Message();

		public void Awake() {
			UpdateRealTimeDelta();

			// Without an inspector receiver the message goes to this object.
			message.SetDefaultReceiver(gameObject);
			UIEventTrace.Get(gameObject).EventTraced += new UIEventTrace.EventHandler(OnTraced);
		}

		public void Start() {
			if (eventType == UIEventType.OnStart) {
				SendAndScheduleNext();
			}
		}

		protected override void OnEnable() {
			base.OnEnable();
			if (eventType == UIEventType.OnEnable) {
				SendAndScheduleNext();
			}
		}

		public void OnDisable() {
			if (eventType == UIEventType.OnDisable) {
				SendAndScheduleNext();
			}
		}

		public void Update() {
			UpdateRealTimeDelta();

			// Ensure that there is a delay to use.
			if (_nextRepeatTime <= 0) {
				return;
			}

			// There is a delay. But there is a time to send a message?
			if (_nextRepeatTime > TimeNow) {
				return;
			}

			SendAndScheduleNext();
		}

		public void SendAndScheduleNext() {
			ScheduleNext();

			// Send message.
			message.Send();
		}

		private void ScheduleNext() {
			// Example: msDelay 250 schedules the next send 0.25 s later; -1 when not repeating
			// stops Update from sending.
			_nextRepeatTime = repeat 
				? TimeNow + msDelay / 1000f 
				: -1;
		}

		private void OnTraced(UIEventTrace sender, UIEventType uiEvent) {
			// None type not supported.
			if (eventType == UIEventType.None) {
				return;
			}

			// Another can type.
			if (eventType != uiEvent) {
				return;
			}

			SendAndScheduleNext();
		}
	}
}
