/*
 * Clear conditions of one level, deserialized with the Level from its package file as
 * Level.clearCondition.
 */
namespace Data
{
	public class ClearCondition
	{
		public int moveCount;
		public bool isAllBurst;
		public bool isGetBaby;
		public bool isGetCarrot;
		public bool isKillWolf;
		public int getBabyCount;
		public int getCarrotCount;
		public int carrotTotalCount;
		public int wolfTurn;
		public int wolfBubbleCount;
	}
}
