using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
	/// <summary>
	/// The player's items (coins, boosters, adfree), kept in PlayerPrefs as "wallet_&lt;id&gt;", which
	/// saves every change. An item never touched counts its start amount.
	/// </summary>
	public static class Wallet
	{
		/// <summary>What a new player starts with.</summary>
		static readonly Dictionary<string, int> startAmounts = new Dictionary<string, int> {
			{ "bunnycoin", 100 }, { "lightning", 2 }, { "firecracker", 2 }, { "fire", 2 }, { "superguide", 2 }, { "rainbow", 2 },
		};

		/// <summary>Called after every change with the item and its new count.</summary>
		public static event Action<InventoryItem, int> itemChangedCallback;

		public static int GetItemCount(string id)
		{
			int start;
			startAmounts.TryGetValue(id, out start);
			return PlayerPrefs.GetInt("wallet_" + id, start);
		}

		public static void Gain(string id, int n, string reason = null)
		{
			Set(id, GetItemCount(id) + n);
		}

		public static void Use(string id, int n, string reason = null)
		{
			Set(id, GetItemCount(id) - n);
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		static void Set(string id, int count)
		{
			PlayerPrefs.SetInt("wallet_" + id, count);
			if (itemChangedCallback != null)
				itemChangedCallback(Context.UncleBill.GetInventoryItemByID(id), count);
		}
	}
}
