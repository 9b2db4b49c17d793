using System;
using Behave.Runtime;

using IAgent = Behave.Runtime.IAgent;

/// <summary>
/// Library of the Attacker collection: the IDs its trees use, their asset data and the tree
/// factory. Action IDs 1 to 5 are the ones BTAttackerC0T0 passes to TickAgent; it has no contexts
/// and no decorators.
/// </summary>
public static class BLAttacker
{
	public enum TreeType
	{
		Unknown = 0,
		Enemy = 1
	}

	public enum ContextType
	{
		Unknown = 0
	}

	public enum ActionType
	{
		Unknown = 0,
		CheckForTarget = 1,
		Attack = 2,
		MoveToTarget = 3,
		DelayAfterAttack = 4,
		InitAnimation = 5
	}

	public enum DecoratorType
	{
		Unknown = 0
	}

	/// <summary>
	/// The tree's components indexed by component ID, 0 to 9 (8 is not used by the tree).
	/// </summary>
	private static Behave.Assets.Tree mEnemyTreeAsset;

	public static bool IsAction(int id)
	{
		return id != (int)ActionType.Unknown && Enum.IsDefined(typeof(ActionType), id);
	}

	public static bool IsDecorator(int id)
	{
		return id != (int)DecoratorType.Unknown && Enum.IsDefined(typeof(DecoratorType), id);
	}

	/// <summary>
	/// The collection has one tree, at collection 0 and index 0; any other pair gives null.
	/// </summary>
	public static object TreeAssetData(int collection, int index, Tree sender)
	{
		if (collection != 0 || index != 0) {
			return null;
		}
		if (mEnemyTreeAsset == null) {
			mEnemyTreeAsset = new Behave.Assets.Tree();
			for (int id = 0; id < 10; id++) {
				mEnemyTreeAsset.Components.Add(new Behave.Assets.Component());
			}
		}
		return mEnemyTreeAsset;
	}

	/// <summary>
	/// A blueprint agent gets a tree that calls its action methods directly; any other agent has its
	/// action methods found by reflection. Unknown gives null.
	/// </summary>
	public static Tree InstantiateTree(TreeType type, IAgent agent)
	{
		switch (type)
		{
			case TreeType.Enemy:
				return agent is BAAttacker_AttackerBlueprint
					? new BTAttackerC0T0((BAAttacker_AttackerBlueprint)agent)
					: new BTAttackerC0T0(agent);
			default:
				return null;
		}
	}
}
