namespace Data
{
	/// <summary>
	/// A record of its own (user data, tutorial flags, options) saved under a fixed key.
	/// </summary>
	public class DataContext<T> where T : new()
	{
		public T record;
		readonly string key;

		public DataContext(string key)
		{
			this.key = key;
			record = RecordStore.Load<T>(key);
		}

		public void SaveContext()
		{
			RecordStore.Save(key, record);
		}
	}
}
