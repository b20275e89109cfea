/*
 * Player options, saved as JSON under "options"; all are on when nothing is stored.
 */
namespace Data
{
	public class OptionsRecord
	{
		public bool bgm = true;
		public bool sfx = true;
		public bool notice = true;
	}
}
