/*
 * Translates a UIEventType into the message name its handler uses, so the True and False variants
 * of hover, press, select and activate share one name.
 */
namespace VALTANIX {
    using System;

    public static class UIEventExtensions {
		public static string GetFunctionName(this UIEventType eventType) {
			switch (eventType) {
				case UIEventType.None:
					// Empty name; Message.Send returns without sending when its function is empty.
					return string.Empty;

				case UIEventType.OnClick:
					return "OnClick";

				case UIEventType.OnDoubleClick:
					return "OnDoubleClick";

				case UIEventType.OnHover:
				case UIEventType.OnHoverTrue:
				case UIEventType.OnHoverFalse:
					return "OnHover";

				case UIEventType.OnPress:
				case UIEventType.OnPressTrue:
				case UIEventType.OnPressFalse:
					return "OnPress";

				case UIEventType.OnSelect:
				case UIEventType.OnSelectTrue:
				case UIEventType.OnSelectFalse:
					return "OnSelect";

				case UIEventType.OnActivate:
				case UIEventType.OnActivateTrue:
				case UIEventType.OnActivateFalse:
					return "OnActivate";

				case UIEventType.OnDrag:
					return "OnDrag";

				default:
					// Types with no message name here, such as OnStart, OnEnable or OnDisable,
					// throw.
					throw new ArgumentOutOfRangeException("eventType", eventType, string.Format("Event Type {0} is not supported.", eventType));
			}
		}
	}
}
