namespace PriveLio
{
	/// <summary>
	/// A wallet item: its id ("bunnycoin", "rainbow", ...) and display name.
	/// </summary>
	public class InventoryItem
	{
		public string id;
		public string name;

		public InventoryItem(string id, string name)
		{
			this.id = id;
			this.name = name;
		}
	}
}
