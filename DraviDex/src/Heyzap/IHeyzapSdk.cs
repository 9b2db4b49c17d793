/*
 * Declares contracts in the Heyzap namespace. IHeyzap covers check-ins, score submission and
 * leaderboards by level. IHeyzapAds covers banners placed at a HeyzapPosition, plus Fetch, Show
 * and Hide for ads and an IsAvailable check. IHeyzapSdk joins both and adds nothing.
 */
using System;

using UnityEngine;


namespace Heyzap
{
    /// <summary>
    /// Each member is one bit set by a shift, so members combine with |; for example,
    /// NoNotification | SubtleNotification is (1 &lt;&lt; 23) + (1 &lt;&lt; 24) = 25165824.
    /// </summary>
    [Flags]
    public enum HeyzapFlags
    {
        None                        = 1 << 0,
        NoHeyzapInstallSplash       = 1 << 1,
        NoNotification              = 1 << 23,
        SubtleNotification          = 1 << 24,
        MinimalAchievementDialog    = 1 << 25
    }

    public enum HeyzapPosition
    {
        Top = 0,
        Bottom = 1,
    }


    public interface IHeyzap
    {
        void Checkin(string message);
        void SubmitScore(int playerScore, string displayScore, string level);
        void ShowLeaderboards(string level);
    }

    public interface IHeyzapAds
    {
        void ShowBanner(HeyzapPosition position);
        void HideBanner();

        void Show();
        void Hide();
        void Fetch();

        /// <summary>
        /// Reports whether an ad can be shown now.
        /// </summary>
        bool IsAvailable { get; }
    }

    public interface IHeyzapSdk : IHeyzap, IHeyzapAds
    {
    }
}
