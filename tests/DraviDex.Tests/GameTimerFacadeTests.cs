/*
 * Checks that GameTimerEvents.Started follows whichever timer is assigned to GameTimers.GameTimer.
 * Once the old timer is replaced, restarting it directly must raise nothing, and restarting
 * through the static GameTimer must report the new timer exactly once.
 */
using System;
using System.Collections.Generic;
using BRARIMEX.Features.Timer;
using Xunit;

namespace DraviDex.Tests
{
    public class GameTimerFacadeTests
    {
        [Fact]
        public void StartedFollowsTheCurrentTimerWhenItIsReplaced()
        {
            var lOld = new ExternalDuplexTimer { Interval = TimeSpan.FromSeconds(1) };
            var lNew = new ExternalDuplexTimer { Interval = TimeSpan.FromSeconds(1) };
            var lStarted = new List<IWatch>();
            WatchEventHandler lHandler = (sender, time) => lStarted.Add(sender);
            GameTimerEvents.Started += lHandler;
            try
            {
                GameTimers.GameTimer = lOld;
                GameTimers.GameTimer = lNew;
                lOld.Restart();
                GameTimer.Restart();
                Assert.Equal(new IWatch[] { lNew }, lStarted);
            }
            finally
            {
                // The handler and the timer slot are both static, so they are cleared here even
                // when an assert fails, and later tests do not hear this one.
                GameTimerEvents.Started -= lHandler;
                GameTimers.GameTimer = null;
            }
        }
    }
}
