// Stand-in for the Behave 2 asset model (namespace Behave.Assets): the asset interface a project's
// ScriptableObject implements, and the tree description a generated library returns as asset data.
using System.Collections.Generic;

namespace Behave.Assets
{
	public interface IBehaveAsset
	{
	}

	/// <summary>
	/// Description of a tree: its components, indexed by component ID.
	/// </summary>
	public class Tree
	{
		private readonly List<Component> mComponents = new List<Component>();

		public List<Component> Components
		{
			get { return mComponents; }
		}
	}

	/// <summary>
	/// One node of a tree description.
	/// </summary>
	public class Component
	{
	}
}
