/*
 * Holds elapsed, started, stopped and reset events, each with a method that passes the sender and
 * signal time on to its subscribers. With no subscribers, raising an event does nothing.
 */
using System;
using UnityEngine;
using Object = System.Object;

namespace BRARIMEX.Features.Timer
{
	public class TimerEvents : ITimerEvents
	{
		public event TimerEventHandler Elapsed;
		public event WatchEventHandler Started;
		public event WatchEventHandler Stopped;
		public event WatchEventHandler Reseted;

		public void OnStarted(IWatch sender, DateTime signaltime)
		{
			if (Started != null) Started(sender, signaltime);
		}

		public void OnStopped(IWatch sender, DateTime signaltime)
		{
			if (Stopped != null) Stopped(sender, signaltime);
		}

		public void OnReseted(IWatch sender, DateTime signaltime)
		{
			if (Reseted != null) Reseted(sender, signaltime);
		}

		public void OnElapsed(ITimer sender, DateTime signaltime)
		{
			if (Elapsed != null) Elapsed(sender, signaltime);
		}
	}
}
