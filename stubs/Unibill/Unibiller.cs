// Stand-in for the Unibill billing plugin (Unibiller, PurchasableItem). The items come from the inventory
// shipped with the game's resources (Resources/UnibillInventory: one item name a line). Billing answers
// unpaid: initiatePurchase never completes a purchase; only a test's own call to CompletePurchase does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasableItem
{
	public PurchasableItem(string name)
	{
		this.name = name;
	}

	public string name { get; private set; }
}

public static class Unibiller
{
	private const string InventoryResource = "UnibillInventory";

	private static PurchasableItem[] sItems;

	public static event Action<PurchasableItem> onPurchaseComplete;

	/// <summary>
	/// The inventory's items, read once from the resources. Blank lines are skipped.
	/// </summary>
	public static PurchasableItem[] AllPurchasableItems
	{
		get
		{
			if (sItems == null)
			{
				var inventory = Resources.Load(InventoryResource) as TextAsset;
				if (inventory == null)
				{
					Debug.LogError("Unibiller: inventory resource '" + InventoryResource + "' not found.");
					return new PurchasableItem[0];
				}

				var items = new List<PurchasableItem>();
				foreach (var line in inventory.text.Split('\n'))
				{
					var name = line.Trim();
					if (name.Length > 0)
					{
						items.Add(new PurchasableItem(name));
					}
				}
				sItems = items.ToArray();
			}
			return sItems;
		}
	}

	/// <summary>
	/// Starts a purchase. The billing service answers unpaid, so no purchase completes.
	/// </summary>
	public static void initiatePurchase(PurchasableItem item)
	{
		Debug.Log("Unibiller: purchase of '" + (item != null ? item.name : "null") + "' was not paid; billing is not available.");
	}

	/// <summary>
	/// Completes a purchase as the billing service would after payment. Only a test's own call.
	/// </summary>
	public static void CompletePurchase(PurchasableItem item)
	{
		var handler = onPurchaseComplete;
		if (handler != null)
		{
			handler(item);
		}
	}
}
