/*
 * Saved progress of one level, as JSON under "level_<package>_<index>"; a level never saved loads
 * locked.
 */
namespace Data
{
	public class LevelRecord
	{
		public bool isClear;
		public bool locked = true;
		public int starCount;
		public int bestScore;
		public bool isGainReward;
	}
}
