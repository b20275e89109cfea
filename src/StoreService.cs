using System;
using PriveLio;
using PriveLio.Context;

/// <summary>
/// Buys store products through billing and credits the wallet when paid.
/// </summary>
public static class StoreService
{
	public static void ProcessBuyItem(ShopItem item, Action<bool> done)
	{
		Billing.Purchase(item.id, ok => {
			if (ok)
				Wallet.Gain(item.itemId, item.count, "PURCHASE");
			done(ok);
		});
	}

	public static void ProcessRestoreAllPurchases(Action<bool> done)
	{
		Billing.Restore(done);
	}
}
