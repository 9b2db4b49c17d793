/*
 * Converts a banner position into the text the Android ads helper expects.
 */
using System;

namespace Heyzap {
    public static class HeyzapPositionExtensions {
		public static string TextPosition(this HeyzapPosition position) {
			switch (position) {
			case HeyzapPosition.Top:
				return "top";
			case HeyzapPosition.Bottom:
				return "bottom";
			default:
				// Any other value, including undefined casts, throws.
				throw new ArgumentOutOfRangeException("position");
			}
		}
	}
}
