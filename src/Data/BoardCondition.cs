/*
 * Board setup of one level, deserialized with it from its package file.
 */
namespace Data
{
	public class BoardCondition
	{
		public int[] color = new int[0];
		public int[] startColor = new int[0];
		public int[] item = new int[0];
		public int[] starScore = new int[3];
		public int rewardCoin;
	}
}
