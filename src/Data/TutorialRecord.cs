/*
 * Tutorial flags saved as JSON under "tutorialdata"; a player with no stored record counts as
 * first play.
 */
namespace Data
{
	public class TutorialRecord
	{
		public bool isFirstPlay = true;
		public bool isOpendReview;
		public bool isOpendReviewMail;
	}
}
