namespace PriveLio
{
	/// <summary>
	/// A store product: product id, the wallet item it grants, how many, and its shown price.
	/// </summary>
	public class ShopItem
	{
		public string id;
		public string itemId;
		public int count;
		public string price;

		public ShopItem(string id, string itemId, int count, string price)
		{
			this.id = id;
			this.itemId = itemId;
			this.count = count;
			this.price = price;
		}
	}
}
