// Stand-in for the AdColony ads plugin (AdColony): rewarded video (V4VC) per zone. No ad is ever
// available and no reward is paid, unless a test's own call to OfferV4VC offers one.
using System;
using System.Collections.Generic;

public static class AdColony
{
	private class Offer
	{
		public string name;
		public int amount;
	}

	private static readonly Dictionary<string, Offer> sOffers = new Dictionary<string, Offer>();

	private static readonly HashSet<string> sZones = new HashSet<string>();

	/// <summary>
	/// Receives the result of a rewarded video: success, the reward's name and amount.
	/// </summary>
	public static Action<bool, string, int> OnV4VCResult;

	public static void Configure(string version, string appId, string[] zoneIds)
	{
		sZones.Clear();
		if (zoneIds != null)
		{
			sZones.UnionWith(zoneIds);
		}
	}

	/// <summary>
	/// True only for a configured zone that a test has offered a video for.
	/// </summary>
	public static bool IsV4VCAvailable(string zone)
	{
		return zone != null && sZones.Contains(zone) && sOffers.ContainsKey(zone);
	}

	/// <summary>
	/// Plays the zone's offered video and pays its reward through OnV4VCResult; with no video available
	/// nothing is shown and nothing paid.
	/// </summary>
	public static void ShowV4VC(bool popup, string zone)
	{
		if (!IsV4VCAvailable(zone))
		{
			return;
		}

		var offer = sOffers[zone];
		sOffers.Remove(zone);
		var handler = OnV4VCResult;
		if (handler != null)
		{
			handler(true, offer.name, offer.amount);
		}
	}

	/// <summary>
	/// Makes one rewarded video available in a zone, paying amount of the named reward. Only a test's
	/// own call.
	/// </summary>
	public static void OfferV4VC(string zone, string name, int amount)
	{
		sOffers[zone] = new Offer { name = name, amount = amount };
	}
}
