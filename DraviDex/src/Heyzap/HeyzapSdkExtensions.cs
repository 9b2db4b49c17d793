/*
 * Lets an IHeyzapSdk check in without a message by sending an empty string.
 */
namespace Heyzap {
    public static class HeyzapSdkExtensions {
		public static void Checkin(this IHeyzapSdk sdk) {
			sdk.Checkin(string.Empty);
		}
	}
}
