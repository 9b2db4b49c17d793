/*
 * Runs a fixed behaviour tree for an attacker agent and routes each of its five actions to
 * whichever handler the agent supplies. Tick enters at Tick1, which drives a three-step sequence:
 * InitAnimation (action 5), then CheckForTarget (action 1), then a selector that first tries the
 * Attack-then-DelayAfterAttack sequence (actions 2 and 4) and falls back to MoveToTarget (action
 * 3). Each leaf calls sender.TickAgent, which prefers delegates stored by the SetInitForward,
 * SetTickForward and SetResetForward overloads (filled by ReflectForwards), then a blueprint
 * agent's own methods, then agent.Tick. Composite nodes keep a child cursor and a reset flag
 * across calls, so each Tick reaches at most one leaf and returns Running until the whole tree
 * finishes.
 */
using System;
using System.Reflection;
using Behave.Runtime;

using IAgent = Behave.Runtime.IAgent;

/// <summary>
/// Tree subclass whose private TickN and ResetN pairs form the node graph; the number in each name
/// is the component index passed to SetActiveComponent, while the ids passed to TickAgent and
/// ResetAgent are action ids 1 to 5.
/// </summary>
public class BTAttackerC0T0 : Tree
{
	/// <summary>
	/// Stamped from Resources.Time at the start of every Tick and read back through LastTickTime;
	/// Reset leaves it untouched.
	/// </summary>
	private float lastTickTime;
	/// <summary>
	/// Mirror of whichever of lastTickedAction or lastTickedDecorator was assigned most recently
	/// through the property setters; Reset clears those two but not this one.
	/// </summary>
	private int lastTicked;
	/// <summary>
	/// Copied from the sender's ActiveContext on each Tick, so when another tree ticks this one the
	/// caller's context is what gets reported; Reset sets it back to Unknown.
	/// </summary>
	private BLAttacker.ContextType activeContext;
	/// <summary>
	/// Holds the init argument of the latest TickAgent call and is exposed as TickInit; it keeps
	/// that value after the call returns.
	/// </summary>
	private bool m_Init;
	/// <summary>
	/// Set only by the agent-taking constructor after Debugging.Register; SetActiveComponent checks
	/// it, so an instance from the parameterless constructor, which never registers, never calls
	/// Debugging.Update.
	/// </summary>
	private bool m_DidRegisterDebug;
	/// <summary>
	/// Handler slots for one action. AIF and AIFS hold the init handler in full five-argument or
	/// short sender-only form; ATF, ATFS and ATFP hold the tick handler as full, short or property
	/// getter; ARF, ARFS and ARFP hold the reset handler likewise, the property form being a
	/// setter. The setter overloads null the sibling slots whenever they store a non-null value, so
	/// at most one slot of each group is set. This block serves CheckForTarget, action id 1.
	/// </summary>
	private TickForward		AIFCheckForTarget;
	private TickForwardShort AIFSCheckForTarget;
	private TickForward		ATFCheckForTarget;
	private TickForwardShort	ATFSCheckForTarget;
	private TickForwardProperty		ATFPCheckForTarget;
	private ResetForward		ARFCheckForTarget;
	private ResetForwardShort	ARFSCheckForTarget;
	private ResetForwardProperty		ARFPCheckForTarget;
	/// <summary>
	/// Same slot layout for Attack, action id 2.
	/// </summary>
	private TickForward		AIFAttack;
	private TickForwardShort AIFSAttack;
	private TickForward		ATFAttack;
	private TickForwardShort	ATFSAttack;
	private TickForwardProperty		ATFPAttack;
	private ResetForward		ARFAttack;
	private ResetForwardShort	ARFSAttack;
	private ResetForwardProperty		ARFPAttack;
	/// <summary>
	/// Same slot layout for MoveToTarget, action id 3.
	/// </summary>
	private TickForward		AIFMoveToTarget;
	private TickForwardShort AIFSMoveToTarget;
	private TickForward		ATFMoveToTarget;
	private TickForwardShort	ATFSMoveToTarget;
	private TickForwardProperty		ATFPMoveToTarget;
	private ResetForward		ARFMoveToTarget;
	private ResetForwardShort	ARFSMoveToTarget;
	private ResetForwardProperty		ARFPMoveToTarget;
	/// <summary>
	/// Same slot layout for DelayAfterAttack, action id 4.
	/// </summary>
	private TickForward		AIFDelayAfterAttack;
	private TickForwardShort AIFSDelayAfterAttack;
	private TickForward		ATFDelayAfterAttack;
	private TickForwardShort	ATFSDelayAfterAttack;
	private TickForwardProperty		ATFPDelayAfterAttack;
	private ResetForward		ARFDelayAfterAttack;
	private ResetForwardShort	ARFSDelayAfterAttack;
	private ResetForwardProperty		ARFPDelayAfterAttack;
	/// <summary>
	/// Same slot layout for InitAnimation, action id 5.
	/// </summary>
	private TickForward		AIFInitAnimation;
	private TickForwardShort AIFSInitAnimation;
	private TickForward		ATFInitAnimation;
	private TickForwardShort	ATFSInitAnimation;
	private TickForwardProperty		ATFPInitAnimation;
	private ResetForward		ARFInitAnimation;
	private ResetForwardShort	ARFSInitAnimation;
	private ResetForwardProperty		ARFPInitAnimation;
	/// <summary>
	/// Entry of the asset tree's Components list matching the node most recently entered, or null
	/// after SetActiveComponent(-1); exposed through ActiveAssetComponent.
	/// </summary>
	private Behave.Assets.Component m_ActiveAssetComponent;
	/// <summary>
	/// SetActiveComponent clears this on every call and nothing in this class stores another value.
	/// </summary>
	private Tree m_ActiveReferenceTree;

	/// <summary>
	/// Each rstN flag records that node N has been ticked since its last reset; ResetN returns at
	/// once while it is false, so a reset cascade only reaches nodes that actually ran and each
	/// leaf's ResetAgent fires once per run.
	/// </summary>
	private bool rst0;

	private bool rst1;

	/// <summary>
	/// Child cursor of the root sequence at node 2: 0 is InitAnimation, 1 is CheckForTarget, 2 is
	/// the attack-or-move selector; Reset2 returns it to 0.
	/// </summary>
	private int  idx2;
	private bool rst2;

	private bool rst3;

	private bool rst4;

	private bool rst5;

	/// <summary>
	/// Child cursor of the selector at node 6: 0 is the attack sequence, 1 is MoveToTarget.
	/// </summary>
	private int  idx6;
	private bool rst6;

	/// <summary>
	/// Child cursor of the attack sequence at node 7: 0 is Attack, 1 is DelayAfterAttack.
	/// </summary>
	private int  idx7;
	private bool rst7;

	/// <summary>
	/// Reset flag of the InitAnimation leaf, the first child the root sequence runs.
	/// </summary>
	private bool rst9;


	/// <summary>
	/// Main constructor: seeds node state, initialises the runtime core, registers with Debugging
	/// and then the base Tree, and optionally binds handlers from the agent by reflection, in that
	/// order.
	/// </summary>
	internal BTAttackerC0T0(IAgent agent, bool reflectAgent) 
	{ 
		activeComponent = -1;
		activeID = -1;
		lastTickedAction = BLAttacker.ActionType.Unknown;
		lastTickedDecorator = BLAttacker.DecoratorType.Unknown;
		init0 = true;
		init3 = true;
		init4 = true;
		init5 = true;
		init9 = true;
		// Core.Init runs first in every constructor, including the parameterless one.
		Core.Init();
		Debugging.Register(this, agent);
		// Enables Debugging.Update in SetActiveComponent; it is set only once Register has
		// returned.
		m_DidRegisterDebug = true;
		base.Init(agent);
		// Reflection binds any matching public Init, Tick and Reset methods or properties on the
		// agent into the forward slots; when it is skipped, TickAgent and ResetAgent still reach a
		// BAAttacker_AttackerBlueprint through their type-check fallbacks.
		if (reflectAgent) {
			ReflectForwards(agent);
		}
	}
	/// <summary>
	/// Any IAgent gets its handlers discovered by reflection.
	/// </summary>
	internal BTAttackerC0T0(IAgent agent) : this(agent, true) {}
	/// <summary>
	/// A blueprint agent skips reflection because TickAgent and ResetAgent already call its typed
	/// methods directly when no forward is set for an action.
	/// </summary>
	internal BTAttackerC0T0(BAAttacker_AttackerBlueprint agent) : this(agent, false) {}

	/// <summary>
	/// These initialisers run before any constructor body, so the parameterless constructor also
	/// starts with no active component or node and every leaf flagged for init.
	/// </summary>
	private int activeComponent = -1;
	private int activeID = -1;
	private BLAttacker.ActionType lastTickedAction = BLAttacker.ActionType.Unknown;
	private BLAttacker.DecoratorType lastTickedDecorator = BLAttacker.DecoratorType.Unknown;
	/// <summary>
	/// Each initN flag tells leaf N whether its next TickAgent call is a fresh start; the leaf sets
	/// it to false while its action returns Running and back to true when the action finishes or is
	/// reset.
	/// </summary>
	private bool init0 = true;
	private bool init3 = true;
	private bool init4 = true;
	private bool init5 = true;
	private bool init9 = true;
	/// <summary>
	/// Builds an instance that skips debug registration, base.Init and reflection, so
	/// m_DidRegisterDebug stays false and no forwards are bound.
	/// </summary>
	internal BTAttackerC0T0() { Core.Init(); }

	public override int ActiveContext { get { return (int)activeContext; } }
	
	public override float Frequency { get { return 0.0f; } }
	
	public override int ActiveID { get { return activeID; } }
	
	public override int LastTicked {  get { return lastTicked; } }
	
	/// <summary>
	/// Storing the action also copies its int value into lastTicked, which is what LastTicked
	/// reports; each leaf assigns this on the sender right after its TickAgent call.
	/// </summary>
	public override int LastTickedAction { get { return (int)lastTickedAction; } set { lastTickedAction = (BLAttacker.ActionType)value; lastTicked = (int)lastTickedAction; }}

	public override int LastTickedDecorator { get { return (int)lastTickedDecorator; } set { lastTickedDecorator = (BLAttacker.DecoratorType)value; lastTicked = (int)lastTickedDecorator; }}

	public override float LastTickTime {  get { return lastTickTime; } }

	public override string Name {  get { return "NewCollection1.SimpleAttackerTree"; } } 

	public override string ToString() { return Name; }

	public override int ActiveComponent { get { return activeComponent; } }
	
	public override bool TickInit { get { return m_Init; } }
	
	public override int DataSize { get { return 97; } }

	/// <summary>
	/// Removes the tree from the debug registry when the instance is collected.
	/// </summary>
	~BTAttackerC0T0() 
	{
		Debugging.Unregister(this);
	}
	
	public override bool DebugAvailable { get { return true; }}

	/// <summary>
	/// Computed on every read by BLAttacker.TreeAssetData; SetActiveComponent casts the result to
	/// Behave.Assets.Tree, so it must be that type whenever a component index other than -1 is set.
	/// </summary>
	public override object AssetData { get { return BLAttacker.TreeAssetData(0, 0, this); } }

	public override object ActiveAssetComponent { get { return m_ActiveAssetComponent; } }

	public override object ActiveReferenceTree { get { return m_ActiveReferenceTree; } }

	/// <summary>
	/// Records which node is executing. For id -1 the asset component is cleared; any other id
	/// indexes the asset tree's Components list, so it must be a valid index there. Each TickN
	/// calls this with its own node index before doing work, so after a deep tick the value left
	/// behind is the innermost node entered.
	/// </summary>
	private void SetActiveComponent(int id) 
	{
		activeComponent = id;
		m_ActiveAssetComponent = (id == -1) ? null : (AssetData as Behave.Assets.Tree).Components[id];
		m_ActiveReferenceTree = null;
		if (m_DidRegisterDebug) {
			Debugging.Update(this);
		}
	}
	
	/// <summary>
	/// One update: records context and time, runs the root node once, and when this tree is its own
	/// sender and the run ended in Success or Failure, clears the markers and any leftover node
	/// state so the next Tick starts from the first child. A Running result keeps cursors and init
	/// flags for the next call. When another tree is the sender, resetting is left to that tree.
	/// </summary>
	public override BehaveResult Tick(IAgent agent, Tree sender, object data) 
	{
		// The sender's int is cast straight to BLAttacker.ContextType with no range check.
		activeContext = (BLAttacker.ContextType)sender.ActiveContext;
		lastTickTime = Resources.Time;
		BehaveResult result = Tick1(agent, sender, data);
		if (result != BehaveResult.Running && sender == this) { Reset(agent, sender, data); }
		return result;
	}
	
	/// <summary>
	/// Clears the last-ticked and context markers, then resets the root; the rst flags stop the
	/// cascade at nodes that were not ticked, so a second call in a row does nothing beyond
	/// clearing the markers.
	/// </summary>
	public override void Reset(IAgent agent, Tree sender, object data) 
	{
		lastTickedAction = BLAttacker.ActionType.Unknown;
		lastTickedDecorator = BLAttacker.DecoratorType.Unknown;
		activeContext = BLAttacker.ContextType.Unknown;
		Reset1(agent, sender, data);
	}


	/// <summary>
	/// Runs one step of action id on the agent. When init is true the init handler runs first, and
	/// a Failure from it returns Failure without ticking; other init results are ignored. The tick
	/// handler is then chosen from the full forward, short forward, property getter and finally the
	/// blueprint's typed method, in that order. activeID names the action only while a handler runs
	/// and is back to -1 on every return.
	/// </summary>
	public override BehaveResult TickAgent(IAgent agent, int id, bool init, Tree sender, string stringParameter, float floatParameter, object data)
	{
		activeID = id;
		m_Init = init;
		BehaveResult result;

		switch (id)
		{
			case 1:
				// Init has no property form; if neither init slot is set and the agent is not a
				// blueprint, no init work happens for this action.
				if (init) {
					if (AIFCheckForTarget != null) {
						if (AIFCheckForTarget(sender, stringParameter, floatParameter, agent, data) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					} else if (AIFSCheckForTarget != null) {
						if (AIFSCheckForTarget(sender) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					} else if (agent is BAAttacker_AttackerBlueprint) {
						if (((BAAttacker_AttackerBlueprint)agent).InitCheckForTargetAction(sender, stringParameter, floatParameter, agent, data) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					}
				} 
				// The first non-null tick slot wins; since the setters leave at most one of the
				// three set, the order only matters against the blueprint fallback that comes
				// last.
				if (ATFCheckForTarget != null) {
					result = ATFCheckForTarget(sender, stringParameter, floatParameter, agent, data);
					activeID = -1;
					return result;
				} else if (ATFSCheckForTarget != null) {
					result = ATFSCheckForTarget(sender);
					activeID = -1;
					return result;
				} else if (ATFPCheckForTarget != null) {
					result = ATFPCheckForTarget();
					activeID = -1;
					return result;
				} else if (agent is BAAttacker_AttackerBlueprint) {
					result = ((BAAttacker_AttackerBlueprint)agent).TickCheckForTargetAction(sender, stringParameter, floatParameter, agent, data);
					activeID = -1;
					return result;
				}
			// Reached only when no tick handler exists for this action and the agent is not a
			// blueprint; control falls to agent.Tick below.
			break;
			// Attack, action id 2, resolved exactly as action 1.
			case 2:
				if (init) {
					if (AIFAttack != null) {
						if (AIFAttack(sender, stringParameter, floatParameter, agent, data) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					} else if (AIFSAttack != null) {
						if (AIFSAttack(sender) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					} else if (agent is BAAttacker_AttackerBlueprint) {
						if (((BAAttacker_AttackerBlueprint)agent).InitAttackAction(sender, stringParameter, floatParameter, agent, data) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					}
				} 
				if (ATFAttack != null) {
					result = ATFAttack(sender, stringParameter, floatParameter, agent, data);
					activeID = -1;
					return result;
				} else if (ATFSAttack != null) {
					result = ATFSAttack(sender);
					activeID = -1;
					return result;
				} else if (ATFPAttack != null) {
					result = ATFPAttack();
					activeID = -1;
					return result;
				} else if (agent is BAAttacker_AttackerBlueprint) {
					result = ((BAAttacker_AttackerBlueprint)agent).TickAttackAction(sender, stringParameter, floatParameter, agent, data);
					activeID = -1;
					return result;
				}
			break;
			// MoveToTarget, action id 3, resolved exactly as action 1.
			case 3:
				if (init) {
					if (AIFMoveToTarget != null) {
						if (AIFMoveToTarget(sender, stringParameter, floatParameter, agent, data) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					} else if (AIFSMoveToTarget != null) {
						if (AIFSMoveToTarget(sender) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					} else if (agent is BAAttacker_AttackerBlueprint) {
						if (((BAAttacker_AttackerBlueprint)agent).InitMoveToTargetAction(sender, stringParameter, floatParameter, agent, data) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					}
				} 
				if (ATFMoveToTarget != null) {
					result = ATFMoveToTarget(sender, stringParameter, floatParameter, agent, data);
					activeID = -1;
					return result;
				} else if (ATFSMoveToTarget != null) {
					result = ATFSMoveToTarget(sender);
					activeID = -1;
					return result;
				} else if (ATFPMoveToTarget != null) {
					result = ATFPMoveToTarget();
					activeID = -1;
					return result;
				} else if (agent is BAAttacker_AttackerBlueprint) {
					result = ((BAAttacker_AttackerBlueprint)agent).TickMoveToTargetAction(sender, stringParameter, floatParameter, agent, data);
					activeID = -1;
					return result;
				}
			break;
			// DelayAfterAttack, action id 4, resolved exactly as action 1.
			case 4:
				if (init) {
					if (AIFDelayAfterAttack != null) {
						if (AIFDelayAfterAttack(sender, stringParameter, floatParameter, agent, data) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					} else if (AIFSDelayAfterAttack != null) {
						if (AIFSDelayAfterAttack(sender) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					} else if (agent is BAAttacker_AttackerBlueprint) {
						if (((BAAttacker_AttackerBlueprint)agent).InitDelayAfterAttackAction(sender, stringParameter, floatParameter, agent, data) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					}
				} 
				if (ATFDelayAfterAttack != null) {
					result = ATFDelayAfterAttack(sender, stringParameter, floatParameter, agent, data);
					activeID = -1;
					return result;
				} else if (ATFSDelayAfterAttack != null) {
					result = ATFSDelayAfterAttack(sender);
					activeID = -1;
					return result;
				} else if (ATFPDelayAfterAttack != null) {
					result = ATFPDelayAfterAttack();
					activeID = -1;
					return result;
				} else if (agent is BAAttacker_AttackerBlueprint) {
					result = ((BAAttacker_AttackerBlueprint)agent).TickDelayAfterAttackAction(sender, stringParameter, floatParameter, agent, data);
					activeID = -1;
					return result;
				}
			break;
			// InitAnimation, action id 5, resolved exactly as action 1.
			case 5:
				if (init) {
					if (AIFInitAnimation != null) {
						if (AIFInitAnimation(sender, stringParameter, floatParameter, agent, data) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					} else if (AIFSInitAnimation != null) {
						if (AIFSInitAnimation(sender) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					} else if (agent is BAAttacker_AttackerBlueprint) {
						if (((BAAttacker_AttackerBlueprint)agent).InitInitAnimationAction(sender, stringParameter, floatParameter, agent, data) == BehaveResult.Failure) {
							activeID = -1;
							return BehaveResult.Failure;
						}
					}
				} 
				if (ATFInitAnimation != null) {
					result = ATFInitAnimation(sender, stringParameter, floatParameter, agent, data);
					activeID = -1;
					return result;
				} else if (ATFSInitAnimation != null) {
					result = ATFSInitAnimation(sender);
					activeID = -1;
					return result;
				} else if (ATFPInitAnimation != null) {
					result = ATFPInitAnimation();
					activeID = -1;
					return result;
				} else if (agent is BAAttacker_AttackerBlueprint) {
					result = ((BAAttacker_AttackerBlueprint)agent).TickInitAnimationAction(sender, stringParameter, floatParameter, agent, data);
					activeID = -1;
					return result;
				}
			break;
		}

		// Fallback for any id outside 1 to 5 and for a known id with no tick handler; init is
		// passed on, so the agent sees the same fresh-start flag.
		result = agent.Tick(sender, init); 
		activeID = -1;
		return result;
	}
	
	/// <summary>
	/// Resets action id on the agent. A forward delegate, if set, is called and the method returns
	/// without calling agent.Reset; the blueprint fallback instead falls through to
	/// agent.Reset(sender). Ids outside 1 to 5 go straight to agent.Reset.
	/// </summary>
	public override void ResetAgent(IAgent agent, int id, Tree sender, string stringParameter, float floatParameter, object data) 
	{
		activeID = id;
		switch (id)
		{
			case 1:
				// The property form is a setter, so it is called with BehaveResult.Success as the
				// assigned value.
				if (ARFCheckForTarget != null) { ARFCheckForTarget(sender, stringParameter, floatParameter, agent, data); activeID = -1; return; }
				else if (ARFSCheckForTarget != null) { ARFSCheckForTarget(sender); activeID = -1; return; }
				else if (ARFPCheckForTarget != null) { ARFPCheckForTarget(BehaveResult.Success); activeID = -1; return; }
				else if (agent is BAAttacker_AttackerBlueprint) { ((BAAttacker_AttackerBlueprint)agent).ResetCheckForTargetAction(sender, stringParameter, floatParameter, agent, data); }
			// Break reaches agent.Reset below, which therefore also runs after the blueprint's own
			// reset method.
			break;
			case 2:
				if (ARFAttack != null) { ARFAttack(sender, stringParameter, floatParameter, agent, data); activeID = -1; return; }
				else if (ARFSAttack != null) { ARFSAttack(sender); activeID = -1; return; }
				else if (ARFPAttack != null) { ARFPAttack(BehaveResult.Success); activeID = -1; return; }
				else if (agent is BAAttacker_AttackerBlueprint) { ((BAAttacker_AttackerBlueprint)agent).ResetAttackAction(sender, stringParameter, floatParameter, agent, data); }
			break;
			case 3:
				if (ARFMoveToTarget != null) { ARFMoveToTarget(sender, stringParameter, floatParameter, agent, data); activeID = -1; return; }
				else if (ARFSMoveToTarget != null) { ARFSMoveToTarget(sender); activeID = -1; return; }
				else if (ARFPMoveToTarget != null) { ARFPMoveToTarget(BehaveResult.Success); activeID = -1; return; }
				else if (agent is BAAttacker_AttackerBlueprint) { ((BAAttacker_AttackerBlueprint)agent).ResetMoveToTargetAction(sender, stringParameter, floatParameter, agent, data); }
			break;
			case 4:
				if (ARFDelayAfterAttack != null) { ARFDelayAfterAttack(sender, stringParameter, floatParameter, agent, data); activeID = -1; return; }
				else if (ARFSDelayAfterAttack != null) { ARFSDelayAfterAttack(sender); activeID = -1; return; }
				else if (ARFPDelayAfterAttack != null) { ARFPDelayAfterAttack(BehaveResult.Success); activeID = -1; return; }
				else if (agent is BAAttacker_AttackerBlueprint) { ((BAAttacker_AttackerBlueprint)agent).ResetDelayAfterAttackAction(sender, stringParameter, floatParameter, agent, data); }
			break;
			case 5:
				if (ARFInitAnimation != null) { ARFInitAnimation(sender, stringParameter, floatParameter, agent, data); activeID = -1; return; }
				else if (ARFSInitAnimation != null) { ARFSInitAnimation(sender); activeID = -1; return; }
				else if (ARFPInitAnimation != null) { ARFPInitAnimation(BehaveResult.Success); activeID = -1; return; }
				else if (agent is BAAttacker_AttackerBlueprint) { ((BAAttacker_AttackerBlueprint)agent).ResetInitAnimationAction(sender, stringParameter, floatParameter, agent, data); }
			break;
		}
		// default reset methods
		agent.Reset(sender);
		// Cleared after agent.Reset so ActiveID reads -1 between calls, as in the early-return
		// branches.
		activeID = -1;
	}

	/// <summary>
	/// Stores the full-signature init handler for action id. A non-null value evicts the short form
	/// for that id so TickAgent never sees both; passing null clears only this slot and leaves the
	/// short form as it was. Ids outside 1 to 5 are logged and ignored.
	/// </summary>
	public override void SetInitForward(int id, TickForward init) 
	{
		switch (id)
		{
			case 1: AIFCheckForTarget = init; if (init != null) AIFSCheckForTarget = null;
			break;
			case 2: AIFAttack = init; if (init != null) AIFSAttack = null;
			break;
			case 3: AIFMoveToTarget = init; if (init != null) AIFSMoveToTarget = null;
			break;
			case 4: AIFDelayAfterAttack = init; if (init != null) AIFSDelayAfterAttack = null;
			break;
			case 5: AIFInitAnimation = init; if (init != null) AIFSInitAnimation = null;
			break;
			// The message reports BLAttacker.IsAction and IsDecorator for the rejected id.
			default: Resources.LogError("Unable to register init forward for ID " + id + " - IsAction: " + BLAttacker.IsAction(id) + ", IsDecorator: " + BLAttacker.IsDecorator(id) + "."); break;
		}
	}

	/// <summary>
	/// Full-signature tick handler; a non-null value clears both the short and property tick slots
	/// for the id.
	/// </summary>
	public override void SetTickForward(int id, TickForward tick) 
	{
		switch (id)
		{
			case 1: ATFCheckForTarget = tick; if (tick != null) ATFSCheckForTarget = null; if (tick != null) ATFPCheckForTarget = null;
			break;
			case 2: ATFAttack = tick; if (tick != null) ATFSAttack = null; if (tick != null) ATFPAttack = null;
			break;
			case 3: ATFMoveToTarget = tick; if (tick != null) ATFSMoveToTarget = null; if (tick != null) ATFPMoveToTarget = null;
			break;
			case 4: ATFDelayAfterAttack = tick; if (tick != null) ATFSDelayAfterAttack = null; if (tick != null) ATFPDelayAfterAttack = null;
			break;
			case 5: ATFInitAnimation = tick; if (tick != null) ATFSInitAnimation = null; if (tick != null) ATFPInitAnimation = null;
			break;
			default: Resources.LogError("Unable to register tick forward for ID " + id + " - IsAction: " + BLAttacker.IsAction(id) + ", IsDecorator: " + BLAttacker.IsDecorator(id) + "."); break;
		}
	}

	/// <summary>
	/// Full-signature reset handler; a non-null value clears the short and property-setter reset
	/// slots for the id.
	/// </summary>
	public override void SetResetForward(int id, ResetForward reset) 
	{
		switch (id)
		{
			case 1: ARFCheckForTarget = reset; if (reset != null) ARFSCheckForTarget = null; if (reset != null) ARFPCheckForTarget = null;
			break;
			case 2: ARFAttack = reset; if (reset != null) ARFSAttack = null; if (reset != null) ARFPAttack = null;
			break;
			case 3: ARFMoveToTarget = reset; if (reset != null) ARFSMoveToTarget = null; if (reset != null) ARFPMoveToTarget = null;
			break;
			case 4: ARFDelayAfterAttack = reset; if (reset != null) ARFSDelayAfterAttack = null; if (reset != null) ARFPDelayAfterAttack = null;
			break;
			case 5: ARFInitAnimation = reset; if (reset != null) ARFSInitAnimation = null; if (reset != null) ARFPInitAnimation = null;
			break;
			default: Resources.LogError("Unable to register reset forward for ID " + id + " - IsAction: " + BLAttacker.IsAction(id) + ", IsDecorator: " + BLAttacker.IsDecorator(id) + "."); break;
		}
	}

	/// <summary>
	/// Short init handler taking only the sender; a non-null value clears the full init slot.
	/// </summary>
	public override void SetInitForward(int id, TickForwardShort init) 
	{
		switch (id)
		{
			case 1: AIFSCheckForTarget = init; if (init != null) AIFCheckForTarget = null;
			break;
			case 2: AIFSAttack = init; if (init != null) AIFAttack = null;
			break;
			case 3: AIFSMoveToTarget = init; if (init != null) AIFMoveToTarget = null;
			break;
			case 4: AIFSDelayAfterAttack = init; if (init != null) AIFDelayAfterAttack = null;
			break;
			case 5: AIFSInitAnimation = init; if (init != null) AIFInitAnimation = null;
			break;
			default: Resources.LogError("Unable to register init forward for ID " + id + " - IsAction: " + BLAttacker.IsAction(id) + ", IsDecorator: " + BLAttacker.IsDecorator(id) + "."); break;
		}
	}

	/// <summary>
	/// Short tick handler; a non-null value clears the full and property tick slots, so the last
	/// non-null registration for an id is the one TickAgent uses.
	/// </summary>
	public override void SetTickForward(int id, TickForwardShort tick) 
	{
		switch (id)
		{
			case 1: ATFSCheckForTarget = tick; if (tick != null) ATFCheckForTarget = null; if (tick != null) ATFPCheckForTarget = null;
			break;
			case 2: ATFSAttack = tick; if (tick != null) ATFAttack = null; if (tick != null) ATFPAttack = null;
			break;
			case 3: ATFSMoveToTarget = tick; if (tick != null) ATFMoveToTarget = null; if (tick != null) ATFPMoveToTarget = null;
			break;
			case 4: ATFSDelayAfterAttack = tick; if (tick != null) ATFDelayAfterAttack = null; if (tick != null) ATFPDelayAfterAttack = null;
			break;
			case 5: ATFSInitAnimation = tick; if (tick != null) ATFInitAnimation = null; if (tick != null) ATFPInitAnimation = null;
			break;
			default: Resources.LogError("Unable to register tick forward for ID " + id + " - IsAction: " + BLAttacker.IsAction(id) + ", IsDecorator: " + BLAttacker.IsDecorator(id) + "."); break;
		}
	}

	/// <summary>
	/// Short reset handler; a non-null value clears the full and property reset slots.
	/// </summary>
	public override void SetResetForward(int id, ResetForwardShort reset) 
	{
		switch (id)
		{
			case 1: ARFSCheckForTarget = reset; if (reset != null) ARFCheckForTarget = null; if (reset != null) ARFPCheckForTarget = null;
			break;
			case 2: ARFSAttack = reset; if (reset != null) ARFAttack = null; if (reset != null) ARFPAttack = null;
			break;
			case 3: ARFSMoveToTarget = reset; if (reset != null) ARFMoveToTarget = null; if (reset != null) ARFPMoveToTarget = null;
			break;
			case 4: ARFSDelayAfterAttack = reset; if (reset != null) ARFDelayAfterAttack = null; if (reset != null) ARFPDelayAfterAttack = null;
			break;
			case 5: ARFSInitAnimation = reset; if (reset != null) ARFInitAnimation = null; if (reset != null) ARFPInitAnimation = null;
			break;
			default: Resources.LogError("Unable to register reset forward for ID " + id + " - IsAction: " + BLAttacker.IsAction(id) + ", IsDecorator: " + BLAttacker.IsDecorator(id) + "."); break;
		}
	}

	/// <summary>
	/// Property-getter tick handler taking no arguments; a non-null value clears the full and short
	/// tick slots.
	/// </summary>
	public override void SetTickForward(int id, TickForwardProperty tick) 
	{
		switch (id)
		{
			case 1: ATFPCheckForTarget = tick; if (tick != null) ATFCheckForTarget = null; if (tick != null) ATFSCheckForTarget = null;
			break;
			case 2: ATFPAttack = tick; if (tick != null) ATFAttack = null; if (tick != null) ATFSAttack = null;
			break;
			case 3: ATFPMoveToTarget = tick; if (tick != null) ATFMoveToTarget = null; if (tick != null) ATFSMoveToTarget = null;
			break;
			case 4: ATFPDelayAfterAttack = tick; if (tick != null) ATFDelayAfterAttack = null; if (tick != null) ATFSDelayAfterAttack = null;
			break;
			case 5: ATFPInitAnimation = tick; if (tick != null) ATFInitAnimation = null; if (tick != null) ATFSInitAnimation = null;
			break;
			default: Resources.LogError("Unable to register tick forward for ID " + id + " - IsAction: " + BLAttacker.IsAction(id) + ", IsDecorator: " + BLAttacker.IsDecorator(id) + "."); break;
		}
	}

	/// <summary>
	/// Property-setter reset handler, which ResetAgent calls with BehaveResult.Success; a non-null
	/// value clears the full and short reset slots.
	/// </summary>
	public override void SetResetForward(int id, ResetForwardProperty reset) 
	{
		switch (id)
		{
			case 1: ARFPCheckForTarget = reset; if (reset != null) ARFCheckForTarget = null; if (reset != null) ARFSCheckForTarget = null;
			break;
			case 2: ARFPAttack = reset; if (reset != null) ARFAttack = null; if (reset != null) ARFSAttack = null;
			break;
			case 3: ARFPMoveToTarget = reset; if (reset != null) ARFMoveToTarget = null; if (reset != null) ARFSMoveToTarget = null;
			break;
			case 4: ARFPDelayAfterAttack = reset; if (reset != null) ARFDelayAfterAttack = null; if (reset != null) ARFSDelayAfterAttack = null;
			break;
			case 5: ARFPInitAnimation = reset; if (reset != null) ARFInitAnimation = null; if (reset != null) ARFSInitAnimation = null;
			break;
			default: Resources.LogError("Unable to register reset forward for ID " + id + " - IsAction: " + BLAttacker.IsAction(id) + ", IsDecorator: " + BLAttacker.IsDecorator(id) + "."); break;
		}
	}	
	
	/// <summary>
	/// Binds handlers from target for each of the five actions in id order. For each action it
	/// looks for Init and Tick methods returning BehaveResult and a Reset method returning void,
	/// first with the full five-parameter signature, then with a single Tree parameter; a
	/// BehaveResult property named after the action fills whichever of tick and reset is still
	/// missing. Found members become delegates stored through the setter overloads, so each binding
	/// evicts the other forms in its slot group. A null target binds nothing.
	/// </summary>
	public override void ReflectForwards(object target) 
	{
		if (target != null) {	
			Type targetType = target.GetType();
			// Public instance members, including inherited ones, are searched; non-public handlers
			// are not found.
			const BindingFlags searchFlags = BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance;
			MethodInfo initMethod, tickMethod, resetMethod; PropertyInfo tickProperty; 
			// Flags recording which form was found; all five blocks share them, so they are
			// cleared between blocks to keep one action's form from leaking into the next.
			bool isShort = false, isShortTick = false, isShortReset = false, isProperty = false, isPropertySetter = false;
			
			// Full-signature lookup; a same-named method with another return type is discarded so
			// CreateDelegate only receives matching signatures.
			initMethod = targetType.GetMethod("InitCheckForTargetAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (initMethod != null && initMethod.ReturnType != typeof(BehaveResult)) { initMethod = null; }
			tickMethod = targetType.GetMethod("TickCheckForTargetAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (tickMethod != null && tickMethod.ReturnType != typeof(BehaveResult)) { tickMethod = null; }
			resetMethod = targetType.GetMethod("ResetCheckForTargetAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (resetMethod != null && resetMethod.ReturnType != typeof(void)) { resetMethod = null; }

			// Short fallback, tried only when no usable full method exists; isShort then decides
			// which delegate type to build. If both overloads exist, the full one wins.
			if (initMethod == null) {
				 initMethod = targetType.GetMethod("InitCheckForTargetAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (initMethod != null && initMethod.ReturnType != typeof(BehaveResult)) { initMethod = null; }
				isShort = initMethod != null;
			}

			if (tickMethod == null) {
				tickMethod = targetType.GetMethod("TickCheckForTargetAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (tickMethod != null && tickMethod.ReturnType != typeof(BehaveResult)) { tickMethod = null; }
				isShortTick = tickMethod != null;
			}

			if (resetMethod == null) {
				resetMethod = targetType.GetMethod("ResetCheckForTargetAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (resetMethod != null && resetMethod.ReturnType != typeof(void)) { resetMethod = null; }
				isShortReset = resetMethod != null;
			}

			// The property must be of type BehaveResult with no index parameters. Its getter ticks
			// and its setter resets, but only in place of methods not already found, so a Tick or
			// Reset method takes precedence over the property.
			tickProperty = targetType.GetProperty("CheckForTargetAction", searchFlags, null, typeof(BehaveResult), new Type[] { }, null);
			if (tickProperty != null) {
				if (tickMethod == null) { tickMethod = tickProperty.GetGetMethod(); isProperty = true; }
				// GetSetMethod returns null when there is no public setter, leaving resetMethod
				// null so no reset forward is bound even though isPropertySetter is set.
				if (resetMethod == null) { resetMethod = tickProperty.GetSetMethod(); isPropertySetter = true; }
			}
			// The delegate type must match the found signature; isShort picks the single-Tree form
			// over the full form.
			if (initMethod != null) { 
				if (isShort) {
					SetInitForward(1, (TickForwardShort)Delegate.CreateDelegate(typeof(TickForwardShort), target, initMethod)); 
				} else {
					SetInitForward(1, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, initMethod)); 
				}
			}
			// Property is tested before short because a getter takes no parameters and must be
			// bound as TickForwardProperty.
			if (tickMethod != null) { 
				if (isProperty) {
					SetTickForward(1, (TickForwardProperty)Delegate.CreateDelegate(typeof(TickForwardProperty), target, tickMethod)); 
				} else if (isShortTick) {
					SetTickForward(1, (TickForwardShort)Delegate.CreateDelegate(typeof(TickForwardShort), target, tickMethod)); 
				} else {
					SetTickForward(1, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, tickMethod)); 
				}
			}
			// Same precedence for reset: a property setter takes one BehaveResult argument and
			// needs ResetForwardProperty.
			if (resetMethod != null) { 
				if (isPropertySetter) {
					SetResetForward(1, (ResetForwardProperty)Delegate.CreateDelegate(typeof(ResetForwardProperty), target, resetMethod)); 
				} else if (isShortReset) {
					SetResetForward(1, (ResetForwardShort)Delegate.CreateDelegate(typeof(ResetForwardShort), target, resetMethod)); 
				} else {
					SetResetForward(1, (ResetForward)Delegate.CreateDelegate(typeof(ResetForward), target, resetMethod)); 
				}
			}

			// Clear the form flags before the Attack block reuses them.
			isShort = false; isShortTick = false; isShortReset = false; isProperty = false; isPropertySetter = false;
			
			// Attack block, same procedure as above, bound to id 2.
			initMethod = targetType.GetMethod("InitAttackAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (initMethod != null && initMethod.ReturnType != typeof(BehaveResult)) { initMethod = null; }
			tickMethod = targetType.GetMethod("TickAttackAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (tickMethod != null && tickMethod.ReturnType != typeof(BehaveResult)) { tickMethod = null; }
			resetMethod = targetType.GetMethod("ResetAttackAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (resetMethod != null && resetMethod.ReturnType != typeof(void)) { resetMethod = null; }

			if (initMethod == null) {
				 initMethod = targetType.GetMethod("InitAttackAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (initMethod != null && initMethod.ReturnType != typeof(BehaveResult)) { initMethod = null; }
				isShort = initMethod != null;
			}

			if (tickMethod == null) {
				tickMethod = targetType.GetMethod("TickAttackAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (tickMethod != null && tickMethod.ReturnType != typeof(BehaveResult)) { tickMethod = null; }
				isShortTick = tickMethod != null;
			}

			if (resetMethod == null) {
				resetMethod = targetType.GetMethod("ResetAttackAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (resetMethod != null && resetMethod.ReturnType != typeof(void)) { resetMethod = null; }
				isShortReset = resetMethod != null;
			}

			tickProperty = targetType.GetProperty("AttackAction", searchFlags, null, typeof(BehaveResult), new Type[] { }, null);
			if (tickProperty != null) {
				if (tickMethod == null) { tickMethod = tickProperty.GetGetMethod(); isProperty = true; }
				if (resetMethod == null) { resetMethod = tickProperty.GetSetMethod(); isPropertySetter = true; }
			}
			if (initMethod != null) { 
				if (isShort) {
					SetInitForward(2, (TickForwardShort)Delegate.CreateDelegate(typeof(TickForwardShort), target, initMethod)); 
				} else {
					SetInitForward(2, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, initMethod)); 
				}
			}
			if (tickMethod != null) { 
				if (isProperty) {
					SetTickForward(2, (TickForwardProperty)Delegate.CreateDelegate(typeof(TickForwardProperty), target, tickMethod)); 
				} else if (isShortTick) {
					SetTickForward(2, (TickForwardShort)Delegate.CreateDelegate(typeof(TickForwardShort), target, tickMethod)); 
				} else {
					SetTickForward(2, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, tickMethod)); 
				}
			}
			if (resetMethod != null) { 
				if (isPropertySetter) {
					SetResetForward(2, (ResetForwardProperty)Delegate.CreateDelegate(typeof(ResetForwardProperty), target, resetMethod)); 
				} else if (isShortReset) {
					SetResetForward(2, (ResetForwardShort)Delegate.CreateDelegate(typeof(ResetForwardShort), target, resetMethod)); 
				} else {
					SetResetForward(2, (ResetForward)Delegate.CreateDelegate(typeof(ResetForward), target, resetMethod)); 
				}
			}

			isShort = false; isShortTick = false; isShortReset = false; isProperty = false; isPropertySetter = false;
			
			// MoveToTarget block, bound to id 3.
			initMethod = targetType.GetMethod("InitMoveToTargetAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (initMethod != null && initMethod.ReturnType != typeof(BehaveResult)) { initMethod = null; }
			tickMethod = targetType.GetMethod("TickMoveToTargetAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (tickMethod != null && tickMethod.ReturnType != typeof(BehaveResult)) { tickMethod = null; }
			resetMethod = targetType.GetMethod("ResetMoveToTargetAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (resetMethod != null && resetMethod.ReturnType != typeof(void)) { resetMethod = null; }

			if (initMethod == null) {
				 initMethod = targetType.GetMethod("InitMoveToTargetAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (initMethod != null && initMethod.ReturnType != typeof(BehaveResult)) { initMethod = null; }
				isShort = initMethod != null;
			}

			if (tickMethod == null) {
				tickMethod = targetType.GetMethod("TickMoveToTargetAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (tickMethod != null && tickMethod.ReturnType != typeof(BehaveResult)) { tickMethod = null; }
				isShortTick = tickMethod != null;
			}

			if (resetMethod == null) {
				resetMethod = targetType.GetMethod("ResetMoveToTargetAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (resetMethod != null && resetMethod.ReturnType != typeof(void)) { resetMethod = null; }
				isShortReset = resetMethod != null;
			}

			tickProperty = targetType.GetProperty("MoveToTargetAction", searchFlags, null, typeof(BehaveResult), new Type[] { }, null);
			if (tickProperty != null) {
				if (tickMethod == null) { tickMethod = tickProperty.GetGetMethod(); isProperty = true; }
				if (resetMethod == null) { resetMethod = tickProperty.GetSetMethod(); isPropertySetter = true; }
			}
			if (initMethod != null) { 
				if (isShort) {
					SetInitForward(3, (TickForwardShort)Delegate.CreateDelegate(typeof(TickForwardShort), target, initMethod)); 
				} else {
					SetInitForward(3, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, initMethod)); 
				}
			}
			if (tickMethod != null) { 
				if (isProperty) {
					SetTickForward(3, (TickForwardProperty)Delegate.CreateDelegate(typeof(TickForwardProperty), target, tickMethod)); 
				} else if (isShortTick) {
					SetTickForward(3, (TickForwardShort)Delegate.CreateDelegate(typeof(TickForwardShort), target, tickMethod)); 
				} else {
					SetTickForward(3, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, tickMethod)); 
				}
			}
			if (resetMethod != null) { 
				if (isPropertySetter) {
					SetResetForward(3, (ResetForwardProperty)Delegate.CreateDelegate(typeof(ResetForwardProperty), target, resetMethod)); 
				} else if (isShortReset) {
					SetResetForward(3, (ResetForwardShort)Delegate.CreateDelegate(typeof(ResetForwardShort), target, resetMethod)); 
				} else {
					SetResetForward(3, (ResetForward)Delegate.CreateDelegate(typeof(ResetForward), target, resetMethod)); 
				}
			}

			isShort = false; isShortTick = false; isShortReset = false; isProperty = false; isPropertySetter = false;
			
			// DelayAfterAttack block, bound to id 4.
			initMethod = targetType.GetMethod("InitDelayAfterAttackAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (initMethod != null && initMethod.ReturnType != typeof(BehaveResult)) { initMethod = null; }
			tickMethod = targetType.GetMethod("TickDelayAfterAttackAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (tickMethod != null && tickMethod.ReturnType != typeof(BehaveResult)) { tickMethod = null; }
			resetMethod = targetType.GetMethod("ResetDelayAfterAttackAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (resetMethod != null && resetMethod.ReturnType != typeof(void)) { resetMethod = null; }

			if (initMethod == null) {
				 initMethod = targetType.GetMethod("InitDelayAfterAttackAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (initMethod != null && initMethod.ReturnType != typeof(BehaveResult)) { initMethod = null; }
				isShort = initMethod != null;
			}

			if (tickMethod == null) {
				tickMethod = targetType.GetMethod("TickDelayAfterAttackAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (tickMethod != null && tickMethod.ReturnType != typeof(BehaveResult)) { tickMethod = null; }
				isShortTick = tickMethod != null;
			}

			if (resetMethod == null) {
				resetMethod = targetType.GetMethod("ResetDelayAfterAttackAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (resetMethod != null && resetMethod.ReturnType != typeof(void)) { resetMethod = null; }
				isShortReset = resetMethod != null;
			}

			tickProperty = targetType.GetProperty("DelayAfterAttackAction", searchFlags, null, typeof(BehaveResult), new Type[] { }, null);
			if (tickProperty != null) {
				if (tickMethod == null) { tickMethod = tickProperty.GetGetMethod(); isProperty = true; }
				if (resetMethod == null) { resetMethod = tickProperty.GetSetMethod(); isPropertySetter = true; }
			}
			if (initMethod != null) { 
				if (isShort) {
					SetInitForward(4, (TickForwardShort)Delegate.CreateDelegate(typeof(TickForwardShort), target, initMethod)); 
				} else {
					SetInitForward(4, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, initMethod)); 
				}
			}
			if (tickMethod != null) { 
				if (isProperty) {
					SetTickForward(4, (TickForwardProperty)Delegate.CreateDelegate(typeof(TickForwardProperty), target, tickMethod)); 
				} else if (isShortTick) {
					SetTickForward(4, (TickForwardShort)Delegate.CreateDelegate(typeof(TickForwardShort), target, tickMethod)); 
				} else {
					SetTickForward(4, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, tickMethod)); 
				}
			}
			if (resetMethod != null) { 
				if (isPropertySetter) {
					SetResetForward(4, (ResetForwardProperty)Delegate.CreateDelegate(typeof(ResetForwardProperty), target, resetMethod)); 
				} else if (isShortReset) {
					SetResetForward(4, (ResetForwardShort)Delegate.CreateDelegate(typeof(ResetForwardShort), target, resetMethod)); 
				} else {
					SetResetForward(4, (ResetForward)Delegate.CreateDelegate(typeof(ResetForward), target, resetMethod)); 
				}
			}

			isShort = false; isShortTick = false; isShortReset = false; isProperty = false; isPropertySetter = false;
			
			// InitAnimation block, bound to id 5.
			initMethod = targetType.GetMethod("InitInitAnimationAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (initMethod != null && initMethod.ReturnType != typeof(BehaveResult)) { initMethod = null; }
			tickMethod = targetType.GetMethod("TickInitAnimationAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (tickMethod != null && tickMethod.ReturnType != typeof(BehaveResult)) { tickMethod = null; }
			resetMethod = targetType.GetMethod("ResetInitAnimationAction", searchFlags, null, new Type[] { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) }, null);
			if (resetMethod != null && resetMethod.ReturnType != typeof(void)) { resetMethod = null; }

			if (initMethod == null) {
				 initMethod = targetType.GetMethod("InitInitAnimationAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (initMethod != null && initMethod.ReturnType != typeof(BehaveResult)) { initMethod = null; }
				isShort = initMethod != null;
			}

			if (tickMethod == null) {
				tickMethod = targetType.GetMethod("TickInitAnimationAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (tickMethod != null && tickMethod.ReturnType != typeof(BehaveResult)) { tickMethod = null; }
				isShortTick = tickMethod != null;
			}

			if (resetMethod == null) {
				resetMethod = targetType.GetMethod("ResetInitAnimationAction", searchFlags, null, new Type[] { typeof(Tree) }, null);
				if (resetMethod != null && resetMethod.ReturnType != typeof(void)) { resetMethod = null; }
				isShortReset = resetMethod != null;
			}

			tickProperty = targetType.GetProperty("InitAnimationAction", searchFlags, null, typeof(BehaveResult), new Type[] { }, null);
			if (tickProperty != null) {
				if (tickMethod == null) { tickMethod = tickProperty.GetGetMethod(); isProperty = true; }
				if (resetMethod == null) { resetMethod = tickProperty.GetSetMethod(); isPropertySetter = true; }
			}
			if (initMethod != null) { 
				if (isShort) {
					SetInitForward(5, (TickForwardShort)Delegate.CreateDelegate(typeof(TickForwardShort), target, initMethod)); 
				} else {
					SetInitForward(5, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, initMethod)); 
				}
			}
			if (tickMethod != null) { 
				if (isProperty) {
					SetTickForward(5, (TickForwardProperty)Delegate.CreateDelegate(typeof(TickForwardProperty), target, tickMethod)); 
				} else if (isShortTick) {
					SetTickForward(5, (TickForwardShort)Delegate.CreateDelegate(typeof(TickForwardShort), target, tickMethod)); 
				} else {
					SetTickForward(5, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, tickMethod)); 
				}
			}
			if (resetMethod != null) { 
				if (isPropertySetter) {
					SetResetForward(5, (ResetForwardProperty)Delegate.CreateDelegate(typeof(ResetForwardProperty), target, resetMethod)); 
				} else if (isShortReset) {
					SetResetForward(5, (ResetForwardShort)Delegate.CreateDelegate(typeof(ResetForwardShort), target, resetMethod)); 
				} else {
					SetResetForward(5, (ResetForward)Delegate.CreateDelegate(typeof(ResetForward), target, resetMethod)); 
				}
			}
		}
	}

	/// <summary>
	/// Clears every forward slot for all five actions, so TickAgent and ResetAgent fall back to
	/// blueprint methods or agent.Tick and agent.Reset until handlers are bound again.
	/// </summary>
	public override void ResetForwards() 
	{
		AIFCheckForTarget = null;
		AIFSCheckForTarget = null;
		ATFCheckForTarget = null;
		ATFSCheckForTarget = null;
		ATFPCheckForTarget = null;
		ARFCheckForTarget = null;
		ARFSCheckForTarget = null;
		ARFPCheckForTarget = null;
		AIFAttack = null;
		AIFSAttack = null;
		ATFAttack = null;
		ATFSAttack = null;
		ATFPAttack = null;
		ARFAttack = null;
		ARFSAttack = null;
		ARFPAttack = null;
		AIFMoveToTarget = null;
		AIFSMoveToTarget = null;
		ATFMoveToTarget = null;
		ATFSMoveToTarget = null;
		ATFPMoveToTarget = null;
		ARFMoveToTarget = null;
		ARFSMoveToTarget = null;
		ARFPMoveToTarget = null;
		AIFDelayAfterAttack = null;
		AIFSDelayAfterAttack = null;
		ATFDelayAfterAttack = null;
		ATFSDelayAfterAttack = null;
		ATFPDelayAfterAttack = null;
		ARFDelayAfterAttack = null;
		ARFSDelayAfterAttack = null;
		ARFPDelayAfterAttack = null;
		AIFInitAnimation = null;
		AIFSInitAnimation = null;
		ATFInitAnimation = null;
		ATFSInitAnimation = null;
		ATFPInitAnimation = null;
		ARFInitAnimation = null;
		ARFSInitAnimation = null;
		ARFPInitAnimation = null;
	}


	/// <summary>
	/// Leaf for CheckForTarget (action id 1) at node 0. Each call ticks the action once through the
	/// sender, passing init0 so the init handler runs only on the first call of a run. On Success
	/// or Failure it resets itself, which resets the action on the agent and re-arms init0, then
	/// returns that result; Running is passed up unchanged.
	/// </summary>
	private BehaveResult Tick0(IAgent agent, Tree sender, object data)
	{
		// Set before ticking so Reset0 has something to undo even if a parent resets while this
		// leaf is Running.
		rst0 = true;
		SetActiveComponent(0);
		// Dispatch goes through sender, so when another tree is the sender its TickAgent and
		// forward slots handle the action. The empty string and 0 are the fixed string and float
		// parameters this leaf supplies.
		BehaveResult result = sender.TickAgent(agent, 1, init0, sender, "", 0.0f, data);
		// Assigned after the tick so LastTicked reports action 1 whatever the result was.
		sender.LastTickedAction = 1;
		// Example: a Running result leaves init0 false, so the next call passes init false and
		// only the tick handler runs; Success or Failure make it true again.
		init0 = result != BehaveResult.Running;

		if (result == BehaveResult.Success) {
			Reset0(agent, sender, data);
			return BehaveResult.Success;
		}
		else if (result == BehaveResult.Failure) {
			Reset0(agent, sender, data);
			return BehaveResult.Failure;
		}
		return BehaveResult.Running;
	}

	/// <summary>
	/// Undoes leaf 0 only if it ran since the last reset: re-arms init, runs the action's reset on
	/// the agent, and clears rst0 so repeated resets reach ResetAgent once.
	/// </summary>
	private void Reset0(IAgent agent, Tree sender, object data)
	{
		if (!rst0) { return; }
		init0 = true;
		sender.ResetAgent(agent, 1, sender, "", 0.0f, data);
		rst0 = false;
	}

	/// <summary>
	/// Root node 1, a pass-through over the sequence at node 2: it forwards the child's result and
	/// resets the subtree once the child finishes.
	/// </summary>
	private BehaveResult Tick1(IAgent agent, Tree sender, object data)
	{
		rst1 = true;
		SetActiveComponent(1);

		switch (Tick2(agent, sender, data))
		{
			case BehaveResult.Success:
				Reset1(agent, sender, data);
				return BehaveResult.Success;
			case BehaveResult.Failure:
				Reset1(agent, sender, data);
				return BehaveResult.Failure;
			default:
				return BehaveResult.Running;
		}
	}

	/// <summary>
	/// Called from Tree.Reset; the rst1 guard makes it a no-op when Tick1 has already reset after
	/// finishing.
	/// </summary>
	private void Reset1(IAgent agent, Tree sender, object data)
	{
		if (!rst1) { return; }
		Reset2(agent, sender, data);
		rst1 = false;
	}

	/// <summary>
	/// Sequence at node 2 over InitAnimation, CheckForTarget and the attack-or-move selector. Each
	/// call ticks only the child at idx2. A child Success moves the cursor and returns Running, so
	/// the next child starts on the next Tick; the sequence fails as soon as any child fails.
	/// Example: two Successes over two Ticks move idx2 from 0 to 2 while returning Running twice; a
	/// Success from the selector on a later Tick makes idx2 3, resets and returns Success.
	/// </summary>
	private BehaveResult Tick2(IAgent agent, Tree sender, object data)
	{
		BehaveResult result;
		rst2 = true;
		SetActiveComponent(2);

		switch (idx2)
		{
			case 0: result = Tick9(agent, sender, data); break;
			case 1: result = Tick0(agent, sender, data); break;
			case 2: result = Tick6(agent, sender, data); break;
			// Out-of-range cursor: reset and report Success, as if every child had succeeded.
			default: Reset2(agent, sender, data); return BehaveResult.Success;
		}

		switch (result)
		{
			case BehaveResult.Success:
				idx2++;
				if (idx2 < 3) {
					return BehaveResult.Running;
				} else {
					Reset2(agent, sender, data);
					return BehaveResult.Success;
				}
			case BehaveResult.Failure:
				Reset2(agent, sender, data);
				return BehaveResult.Failure;
			default:
				return BehaveResult.Running;
		}
	}

	/// <summary>
	/// Resets the cursor and every child; each child's own rst guard decides whether it has
	/// anything to undo, so only children that ran call ResetAgent.
	/// </summary>
	private void Reset2(IAgent agent, Tree sender, object data)
	{
		if (!rst2) { return; }
		idx2 = 0;
		Reset9(agent, sender, data);
		Reset0(agent, sender, data);
		Reset6(agent, sender, data);
		rst2 = false;
	}

	/// <summary>
	/// Leaf for Attack (action id 2) at node 3, first child of the attack sequence; same init,
	/// dispatch and self-reset pattern as Tick0.
	/// </summary>
	private BehaveResult Tick3(IAgent agent, Tree sender, object data)
	{
		rst3 = true;
		SetActiveComponent(3);
		BehaveResult result = sender.TickAgent(agent, 2, init3, sender, "", 0.0f, data);
		sender.LastTickedAction = 2;
		init3 = result != BehaveResult.Running;

		if (result == BehaveResult.Success) {
			Reset3(agent, sender, data);
			return BehaveResult.Success;
		}
		else if (result == BehaveResult.Failure) {
			Reset3(agent, sender, data);
			return BehaveResult.Failure;
		}
		return BehaveResult.Running;
	}

	/// <summary>
	/// Re-arms init3 and resets Attack on the agent, once per run.
	/// </summary>
	private void Reset3(IAgent agent, Tree sender, object data)
	{
		if (!rst3) { return; }
		init3 = true;
		sender.ResetAgent(agent, 2, sender, "", 0.0f, data);
		rst3 = false;
	}

	/// <summary>
	/// Leaf for MoveToTarget (action id 3) at node 4, the selector's fallback after the attack
	/// sequence fails.
	/// </summary>
	private BehaveResult Tick4(IAgent agent, Tree sender, object data)
	{
		rst4 = true;
		SetActiveComponent(4);
		BehaveResult result = sender.TickAgent(agent, 3, init4, sender, "", 0.0f, data);
		sender.LastTickedAction = 3;
		init4 = result != BehaveResult.Running;

		if (result == BehaveResult.Success) {
			Reset4(agent, sender, data);
			return BehaveResult.Success;
		}
		else if (result == BehaveResult.Failure) {
			Reset4(agent, sender, data);
			return BehaveResult.Failure;
		}
		return BehaveResult.Running;
	}

	/// <summary>
	/// Re-arms init4 and resets MoveToTarget on the agent, once per run.
	/// </summary>
	private void Reset4(IAgent agent, Tree sender, object data)
	{
		if (!rst4) { return; }
		init4 = true;
		sender.ResetAgent(agent, 3, sender, "", 0.0f, data);
		rst4 = false;
	}

	/// <summary>
	/// Leaf for DelayAfterAttack (action id 4) at node 5, run on the Tick after Attack succeeds.
	/// </summary>
	private BehaveResult Tick5(IAgent agent, Tree sender, object data)
	{
		rst5 = true;
		SetActiveComponent(5);
		BehaveResult result = sender.TickAgent(agent, 4, init5, sender, "", 0.0f, data);
		sender.LastTickedAction = 4;
		init5 = result != BehaveResult.Running;

		if (result == BehaveResult.Success) {
			Reset5(agent, sender, data);
			return BehaveResult.Success;
		}
		else if (result == BehaveResult.Failure) {
			Reset5(agent, sender, data);
			return BehaveResult.Failure;
		}
		return BehaveResult.Running;
	}

	/// <summary>
	/// Re-arms init5 and resets DelayAfterAttack on the agent, once per run.
	/// </summary>
	private void Reset5(IAgent agent, Tree sender, object data)
	{
		if (!rst5) { return; }
		init5 = true;
		sender.ResetAgent(agent, 4, sender, "", 0.0f, data);
		rst5 = false;
	}

	/// <summary>
	/// Selector at node 6: tries the attack sequence, then MoveToTarget. The first child Success
	/// makes the selector succeed; a child Failure advances idx6 and returns Running so the next
	/// child runs on the next Tick. Example: the attack sequence fails, idx6 becomes 1 and Running
	/// is returned; on the next Tick MoveToTarget fails, idx6 becomes 2, the selector resets and
	/// returns Failure, which fails the root sequence.
	/// </summary>
	private BehaveResult Tick6(IAgent agent, Tree sender, object data)
	{
		BehaveResult result;
		rst6 = true;
		SetActiveComponent(6);

		switch (idx6)
		{
			case 0: result = Tick7(agent, sender, data); break;
			case 1: result = Tick4(agent, sender, data); break;
			// Out-of-range cursor: reset and report Failure, as if every option had failed.
			default: Reset6(agent, sender, data); return BehaveResult.Failure;
		}

		switch (result)
		{
			case BehaveResult.Success:
				Reset6(agent, sender, data);
				return BehaveResult.Success;
			case BehaveResult.Failure:
				idx6++;
				if (idx6 < 2) {
					return BehaveResult.Running;
				} else {
					Reset6(agent, sender, data);
					return BehaveResult.Failure;
				}
			default:
				return BehaveResult.Running;
		}
	}

	/// <summary>
	/// Resets the cursor and both options; Reset7 cascades into the Attack and DelayAfterAttack
	/// leaves.
	/// </summary>
	private void Reset6(IAgent agent, Tree sender, object data)
	{
		if (!rst6) { return; }
		idx6 = 0;
		Reset7(agent, sender, data);
		Reset4(agent, sender, data);
		rst6 = false;
	}

	/// <summary>
	/// Sequence at node 7: Attack then DelayAfterAttack, with the same one-child-per-call stepping
	/// as node 2. Example: Attack succeeds, idx7 becomes 1 and Running goes up; on the next Tick
	/// DelayAfterAttack succeeds, idx7 becomes 2, the sequence resets and returns Success to the
	/// selector, which succeeds as well.
	/// </summary>
	private BehaveResult Tick7(IAgent agent, Tree sender, object data)
	{
		BehaveResult result;
		rst7 = true;
		SetActiveComponent(7);

		switch (idx7)
		{
			case 0: result = Tick3(agent, sender, data); break;
			case 1: result = Tick5(agent, sender, data); break;
			default: Reset7(agent, sender, data); return BehaveResult.Success;
		}

		switch (result)
		{
			case BehaveResult.Success:
				idx7++;
				if (idx7 < 2) {
					return BehaveResult.Running;
				} else {
					Reset7(agent, sender, data);
					return BehaveResult.Success;
				}
			// A failure of either leaf ends this sequence at once; the selector then moves on to
			// MoveToTarget.
			case BehaveResult.Failure:
				Reset7(agent, sender, data);
				return BehaveResult.Failure;
			default:
				return BehaveResult.Running;
		}
	}

	/// <summary>
	/// Resets the cursor and both leaves; a leaf that already reset itself after finishing is
	/// skipped by its rst guard.
	/// </summary>
	private void Reset7(IAgent agent, Tree sender, object data)
	{
		if (!rst7) { return; }
		idx7 = 0;
		Reset3(agent, sender, data);
		Reset5(agent, sender, data);
		rst7 = false;
	}

	/// <summary>
	/// Leaf for InitAnimation (action id 5) at node 9, the first child of the root sequence, so it
	/// runs before the target check on each pass through the tree.
	/// </summary>
	private BehaveResult Tick9(IAgent agent, Tree sender, object data)
	{
		rst9 = true;
		SetActiveComponent(9);
		BehaveResult result = sender.TickAgent(agent, 5, init9, sender, "", 0.0f, data);
		sender.LastTickedAction = 5;
		init9 = result != BehaveResult.Running;

		if (result == BehaveResult.Success) {
			Reset9(agent, sender, data);
			return BehaveResult.Success;
		}
		else if (result == BehaveResult.Failure) {
			Reset9(agent, sender, data);
			return BehaveResult.Failure;
		}
		return BehaveResult.Running;
	}

	/// <summary>
	/// Re-arms init9 and resets InitAnimation on the agent, once per run.
	/// </summary>
	private void Reset9(IAgent agent, Tree sender, object data)
	{
		if (!rst9) { return; }
		init9 = true;
		sender.ResetAgent(agent, 5, sender, "", 0.0f, data);
		rst9 = false;
	}
}
