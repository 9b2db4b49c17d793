// Stand-in for the Behave 2 behaviour-tree runtime (namespace Behave.Runtime): the result enum, the agent
// interface, the action-forwarding delegates, the Tree base class of generated trees, and the runtime's
// Core, Debugging and Resources helpers. Only what the generated tree and its agents call.
using System;

namespace Behave.Runtime
{
	public enum BehaveResult
	{
		Running,
		Success,
		Failure
	}

	public interface IAgent
	{
		BehaveResult Tick(Tree sender, bool init);
		void Reset(Tree sender);
	}

	public delegate BehaveResult TickForward(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data);
	public delegate BehaveResult TickForwardShort(Tree sender);
	public delegate BehaveResult TickForwardProperty();
	public delegate void ResetForward(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data);
	public delegate void ResetForwardShort(Tree sender);
	public delegate void ResetForwardProperty(BehaveResult result);

	/// <summary>
	/// Base of the generated trees. The generated class holds the whole tree logic; the base keeps the
	/// agent the tree was initialised for and ticks the tree for it.
	/// </summary>
	public abstract class Tree
	{
		private IAgent mAgent;

		protected Tree()
		{
		}

		protected void Init(IAgent agent)
		{
			mAgent = agent;
		}

		/// <summary>
		/// Ticks the tree once for the agent given to Init, as the top-level sender.
		/// </summary>
		public BehaveResult Tick()
		{
			return Tick(mAgent, this, null);
		}

		public abstract int ActiveContext { get; }
		public abstract float Frequency { get; }
		public abstract int ActiveID { get; }
		public abstract int LastTicked { get; }
		public abstract int LastTickedAction { get; set; }
		public abstract int LastTickedDecorator { get; set; }
		public abstract float LastTickTime { get; }
		public abstract string Name { get; }
		public abstract int ActiveComponent { get; }
		public abstract bool TickInit { get; }
		public abstract int DataSize { get; }
		public abstract bool DebugAvailable { get; }
		public abstract object AssetData { get; }
		public abstract object ActiveAssetComponent { get; }
		public abstract object ActiveReferenceTree { get; }

		public abstract BehaveResult Tick(IAgent agent, Tree sender, object data);
		public abstract void Reset(IAgent agent, Tree sender, object data);
		public abstract BehaveResult TickAgent(IAgent agent, int id, bool init, Tree sender, string stringParameter, float floatParameter, object data);
		public abstract void ResetAgent(IAgent agent, int id, Tree sender, string stringParameter, float floatParameter, object data);

		public abstract void SetInitForward(int id, TickForward init);
		public abstract void SetInitForward(int id, TickForwardShort init);
		public abstract void SetTickForward(int id, TickForward tick);
		public abstract void SetTickForward(int id, TickForwardShort tick);
		public abstract void SetTickForward(int id, TickForwardProperty tick);
		public abstract void SetResetForward(int id, ResetForward reset);
		public abstract void SetResetForward(int id, ResetForwardShort reset);
		public abstract void SetResetForward(int id, ResetForwardProperty reset);
		public abstract void ReflectForwards(object target);
		public abstract void ResetForwards();
	}

	/// <summary>
	/// Runtime start-up. The stand-in keeps no global state, so there is nothing to prepare.
	/// </summary>
	public static class Core
	{
		public static void Init()
		{
		}
	}

	/// <summary>
	/// Link to Behave's editor debugger. No debugger is attached outside the editor, so trees register
	/// and report to nobody. Unregister is called from finalizers and must stay free of locks.
	/// </summary>
	public static class Debugging
	{
		public static void Register(Tree tree, IAgent agent)
		{
		}

		public static void Unregister(Tree tree)
		{
		}

		public static void Update(Tree tree)
		{
		}
	}

	/// <summary>
	/// The runtime's access to the engine: its error log and its clock.
	/// </summary>
	public static class Resources
	{
		public static float Time
		{
			get { return UnityEngine.Time.time; }
		}

		public static void LogError(string message)
		{
			UnityEngine.Debug.LogError(message);
		}
	}
}
