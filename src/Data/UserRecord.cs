/*
 * Player counters saved as JSON under "userdata" and reached through Root.userdata; every counter
 * starts at zero when nothing is stored.
 */
namespace Data
{
	public class UserRecord
	{
		/// <summary>
		/// Defaults to false, unlike TutorialRecord.isFirstPlay.
		/// </summary>
		public bool isFirstPlay;
		public int BubblePopBabyCount, BubblePopCarrotCount, BubblePopWolfCount;
		public int useItemRainbowCount, useItemLightningCount, useItemFirecrackerCount, useItemFireCount, useItemSuperguideCount;
		public int useComboRainbowCount, useComboLightningCount, useComboFirecrackerCount, useComboFireCount;
	}
}
