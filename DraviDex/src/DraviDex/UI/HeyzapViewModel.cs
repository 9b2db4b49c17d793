/*
 * Forwards UI calls to Heyzap check-in and leaderboard display, passing a null argument.
 */
using UniBinding;

namespace DraviDex.UI
{
	public class HeyzapViewModel : ViewModel 
	{
		public void Checkin()
		{
			Heyzap.Heyzap.Checkin();
		}

		public void ShowLeaderboards()
		{
			Heyzap.Heyzap.ShowLeaderboards(null);
		}
	}
}
