using JsonFx.Json;

namespace Data
{
	/// <summary>
	/// One level as stored in a package file. levelNumber (running index over all packages), record
	/// and isRewardAnimation are runtime only and stay out of the file.
	/// </summary>
	public class Level
	{
		public int num;
		[JsonIgnore] public int levelNumber;
		[JsonIgnore] public LevelRecord record = new LevelRecord();
		[JsonIgnore] public bool isRewardAnimation;
		public ClearCondition clearCondition = new ClearCondition();
		public BoardCondition boardCondition = new BoardCondition();
		public Bubble[] bubbles = new Bubble[0];

		/// <summary>Save key, set by Root for registered levels only.</summary>
		internal string key;

		public void SaveContext()
		{
			RecordStore.Save(key, record);
		}
	}
}
