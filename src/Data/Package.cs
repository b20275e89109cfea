namespace Data
{
	/// <summary>
	/// A package (episode) of levels; its list entry gives name, theme and unlock prices, its levels
	/// come from "&lt;name&gt;_package".
	/// </summary>
	public class Package
	{
		public string name;
		public string theme;
		public int unLockStarCount;
		public int unLockCoinCount;
		public Level[] levels = new Level[0];
		public PackageRecord record = new PackageRecord();

		/// <summary>Save key, set by Root for registered packages only.</summary>
		internal string key;

		public void SaveContext()
		{
			RecordStore.Save(key, record);
		}
	}
}
