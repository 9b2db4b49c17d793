/*
 * Parameterless IHeyzap shortcuts that pass an empty string for the message or level.
 */
namespace Heyzap {
    public static class HeyzapExtensions {
		public static void Checkin(this IHeyzap heyzap) {
			heyzap.Checkin(string.Empty);
		}

		public static void ShowLeaderboards(this IHeyzap heyzap) {
			heyzap.ShowLeaderboards(string.Empty);
		}
	}
}
