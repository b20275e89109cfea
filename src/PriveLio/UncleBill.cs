/*
 * Holds two fixed catalogs, wallet items and store products, and finds entries by exact,
 * case-sensitive id. Array.Find returns the first match, or null when no id matches, so Wallet's
 * change callback can receive null for an id the catalog lacks. OpenStore passes the static
 * storeUrl to Application.OpenURL. The empty subclasses in Context and Store expose these same
 * static members under shorter names.
 */
using System;
using UnityEngine;

namespace PriveLio.Context
{
	/// <summary>
	/// The catalog: wallet items and store products. Reached as PriveLio.Context.UncleBill,
	/// Context.UncleBill and Store.UncleBill (static members through the derived names).
	/// </summary>
	public class UncleBill
	{
		static readonly InventoryItem[] inventoryItems = {
			new InventoryItem("bunnycoin", "Coin"),
			new InventoryItem("adfree", "Ad Removal"),
			new InventoryItem("lightning", "Lightning"),
			new InventoryItem("firecracker", "Firecracker"),
			new InventoryItem("fire", "Fire"),
			new InventoryItem("superguide", "Super Guide"),
			new InventoryItem("rainbow", "Rainbow"),
		};

		/// <summary>
		/// A product grants count units of the wallet item named by itemId; StoreService credits
		/// bunnycoin390 as 390 bunnycoin.
		/// </summary>
		static readonly ShopItem[] shopItems = {
			new ShopItem("adfree", "adfree", 1),
			new ShopItem("bunnycoin35", "bunnycoin", 35),
			new ShopItem("bunnycoin190", "bunnycoin", 190),
			new ShopItem("bunnycoin390", "bunnycoin", 390),
			new ShopItem("bunnycoin810", "bunnycoin", 810),
			new ShopItem("bunnycoin2065", "bunnycoin", 2065),
		};

		/// <summary>The app's page in the store (for rating).</summary>
		public static string storeUrl = "market://details";

		public static ShopItem GetShopItemByID(string id)
		{
			return Array.Find(shopItems, item => item.id == id);
		}

		public static InventoryItem GetInventoryItemByID(string id)
		{
			return Array.Find(inventoryItems, item => item.id == id);
		}

		public static void OpenStore()
		{
			Application.OpenURL(storeUrl);
		}
	}
}

namespace Context
{
	public class UncleBill : PriveLio.Context.UncleBill {}
}

namespace Store
{
	public class UncleBill : PriveLio.Context.UncleBill {}
}
