// Stand-in for the Google Play expansion-file downloader plugin (GooglePlayDownloader). Its download is
// granted by Google's licence server, which this build cannot reach with a licence: every fetch is
// refused, logged, and never completes.
using System;
using UnityEngine;

public static class GooglePlayDownloader
{
	private static string sPublicKey;

	public static void Setup(string publicKey)
	{
		sPublicKey = publicKey;
	}

	/// <summary>
	/// Asks the licence server for the expansion files. The server refuses, so onDone is never called.
	/// </summary>
	public static void Fetch(Action onDone)
	{
		Debug.LogError(sPublicKey == null
			? "GooglePlayDownloader: expansion download refused: Setup was not called with the app's licence key."
			: "GooglePlayDownloader: expansion download refused by the licence server: this build holds no Google Play licence, so the expansion files are not fetched.");
	}
}
