namespace PriveLio
{
	/// <summary>
	/// A store product: product id, the wallet item it grants and how many.
	/// </summary>
	public class ShopItem
	{
		public string id;
		public string itemId;
		public int count;

		public ShopItem(string id, string itemId, int count)
		{
			this.id = id;
			this.itemId = itemId;
			this.count = count;
		}
	}
}
