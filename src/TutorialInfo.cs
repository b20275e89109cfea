/*
 * Holds a fixed table of tutorial steps and finds one by its num. Each entry carries the popup
 * layout, text, picture, arrow, finger, direction and mask settings that the tutorial popup reads.
 * Lookup goes by num rather than array position, so nums can skip values. The table is a static
 * field built once, when the class is first used.
 */
using UnityEngine;

public class TutorialInfo{

	/// <summary>
	/// Plain data record; the field initializers are only defaults, since the constructor assigns
	/// every field.
	/// </summary>
	public class Tutorial{
		public int num;
		/// <summary>
		/// The table uses only "small" and "full".
		/// </summary>
		public string popupType = "full";

		public string spriteName = "level_1";
		public string title = string.Empty;
		public string message = string.Empty;

		/// <summary>
		/// "none" turns the arrow off and "box" also moves the small popup's button onto the
		/// target; the other values in the table only make the arrow show.
		/// </summary>
		public string arrowType = "none";
		public ArrowDirection arrowDirection = ArrowDirection.None;

		public bool isFinger;
		public bool isDirection;
		public bool isMask;
		public Point point = new Point (1, 1);

		/// <summary>
		/// Mask scale is twice this in each axis: 1 gives 2, 2 gives 4.
		/// </summary>
		public int maskSize = 1;

		/// <summary>
		/// Argument order differs from field order: point comes before isMask, then maskSize.
		/// </summary>
		public Tutorial(
			int _num, 
			string _popupType, 
			string _spriteName, 
			string _title, 
			string _message, 
			string _arrowType, 
			ArrowDirection _arrowDirection, 
			bool _isFinger, 
			bool _isDirection, 
			Point _point, 
			bool _isMask, 
			int _maskSize){
			
			this.num = _num;
			this.popupType = _popupType;
			this.spriteName = _spriteName;
			this.title = _title;
			this.message = _message;
			this.arrowType = _arrowType;
			this.arrowDirection = _arrowDirection;
			this.isFinger = _isFinger;
			this.isDirection = _isDirection;
			this.point = _point;
			this.isMask = _isMask;
			this.maskSize = _maskSize;
		}
	}

	/// <summary>
	/// Entries run in ascending num with no duplicates, so a lookup matches at most one. Small
	/// entries leave sprite and title empty and carry only a message; full entries supply picture
	/// and title.
	/// </summary>
	public static Tutorial[] tutorials = new Tutorial[]{
		new Tutorial(1, "small", "", "", "Tap here to pop the bubbles!", "point", ArrowDirection.None, true, false, new Point(5, 6), true, 2),
		new Tutorial(2, "small", "", "", "Save all the baby bunnies\nto win!", "mission", ArrowDirection.RightUp, false, false, new Point (0, 0), true, 2),
		new Tutorial(3, "small", "", "", "Tap bubble box to\nswitch bubbles!", "box", ArrowDirection.None, true, false, new Point (0, 0), true, 2),
		new Tutorial(4, "small", "", "", "Bounce off walls\nto pop the bubbles!", "left", ArrowDirection.None, false, true, new Point (0, 0), true, 2),
		new Tutorial(5, "small", "", "", "Throw any bubble\nat carrot to pop them!", "point", ArrowDirection.Up, false, false, new Point (5, 10), true, 1),
		new Tutorial(8, "full", "img_TutorialPopup_SuperGuide", "New item!", "The Super Guide gives\nyou more precise aiming.\neven off wall bounces!", "superguide", ArrowDirection.None, false,false, new Point (0, 0), true, 1),
		new Tutorial(11, "small", "", "", "Metal bubbles are\nunbreakable so pop\nBubbles to drop them!", "point", ArrowDirection.Up, false, false, new Point(5, 12), true, 1),
		new Tutorial(12, "full", "img_TutorialPopup_Rainbow", "New item!", "Rainbow Bubbles can be\nmatched with any colors.", "rainbow", ArrowDirection.None, false,false, new Point (0, 0), true, 1),
		new Tutorial(13, "small", "", "", "Fire explodes when popped!", "point", ArrowDirection.Up, false, false, new Point(5, 14), true, 1),
		new Tutorial(14, "full", "img_TutorialPopup_Fire", "New item!", "Fire explodes when popped!", "fire", ArrowDirection.None, false, false, new Point (0, 0), true, 1),
		new Tutorial(16, "small", "", "", "Firecracker remove\n5 bubbles vertically\nwhen popped!", "point", ArrowDirection.Up, false, false, new Point(4, 25), true, 1),
		new Tutorial(17, "full", "img_TutorialPopup_Firecracker", "New item!", "Firecracker remove 5 bubbles\nvertically when popped!", "firecracker", ArrowDirection.None, false, false, new Point (0, 0), true, 1),
		new Tutorial(18, "small", "", "", "Lightning remove\na row of bubbles\nwhen popped!", "point", ArrowDirection.Up, false,false, new Point(5, 17), true, 1),
		new Tutorial(19, "full", "img_TutorialPopup_Lightning", "New item!", "Lightning remove\na row of bubbles when popped!", "lightning", ArrowDirection.None, false, false, new Point (0, 0), true, 1),
		new Tutorial(20, "small", "", "", "Pop all the bubbles around\nthe wolf to drop him!", "point", ArrowDirection.Left, false, false, new Point (5, 6), true, 2),
		new Tutorial(21, "full", "img_TutorialPopup_Combo", "Check it!", "Streak fill the combo gauge\nand use powerful boosts!", "none", ArrowDirection.None, false, false, new Point (0, 0), false, 1),
		new Tutorial(31, "small", "", "", "Pop bubbles next to a\nFrozen bubble to thaw\nits ice layer!", "point", ArrowDirection.Up, false, false, new Point(3, 11), true, 1),
		new Tutorial(71, "small", "", "", "Spike Bubbles will pop\nany unmatched bubbles\nthat touch them!", "point", ArrowDirection.Up, false, false, new Point(5, 19), true, 1),
		new Tutorial(131, "small", "", "", "The morph Bubble changes\ncolor every move!", "point", ArrowDirection.None, false, false, new Point(5, 20), true, 1),
		new Tutorial(191, "small", "", "", "Look! New bubble colors!\nPop them!", "point", ArrowDirection.None, false, false, new Point(4, 17), true, 1),
		new Tutorial(221, "full", "img_TutorialPopup_Ghost", "Check it!", "When the ghost is transparent\nyou can't match it!", "none", ArrowDirection.None, false, false, new Point (0, 0), false, 1)


	};


	/// <summary>
	/// Linear search over the table, returning the entry whose num matches or null; GetTutorial(6)
	/// returns null since no entry has num 6, so callers must check for null.
	/// </summary>
	public static Tutorial GetTutorial(int _num){

		int index = System.Array.FindIndex (tutorials, delegate(Tutorial item) {
			return item.num == _num;
		});
		
		if (index >= 0) {
			return tutorials [index];
		}

		return null;
	}

}
