/*
 * Shows one tutorial step over the game view. OnEnterPopup takes the Tutorial, a camera and a
 * target object, picks the small or full layout, and places the mask, arrow, finger and direction
 * marker at the target's position relative to that camera. The arrow and finger loop through
 * HOTween sequences tagged with ids, and OnLeavePopup kills them by those ids. Close, Close2 and
 * escape all close the popup; only Close2 plays a sound.
 */
using UnityEngine;
using Holoville.HOTween;

using TMPro;


public class TutorialPopupHandler : MonoBehaviour , IHandlerBase ,IPopupWnd{

	[SerializeField] tk2dCamera cam;
	[SerializeField] GameObject curtain;

	public GameObject small;
	public GameObject smallBg;
	public BoxCollider smallBtnBoxCollider;
	public TextMeshPro smallMessage;

	public GameObject full;
	public TextMeshPro fullTitle;
	public TextMeshPro fullMessage;
	public tk2dSprite fullSprite;

	public GameObject maskRoot;
	public GameObject mask;

	public GameObject arrow;
	public GameObject arrowImg;

	public GameObject finger;
	public GameObject fingerImg;

	public GameObject direction;

	TutorialInfo.Tutorial tutorial;

	public void DoDataExchange()
	{

	}
	public void OnEnterPopup(object param)
	{
		// param must be object[] { Tutorial, Camera, GameObject }; the casts at indexes 1 and 2
		// always run, so both must be present even for steps that use neither.
		object[] arr = (object[])param;

		tutorial = (TutorialInfo.Tutorial)arr [0];

		// All optional overlays are hidden first so only those enabled for this step appear when
		// the popup is reused.
		arrow.gameObject.SetActive (false);
		finger.gameObject.SetActive (false);
		direction.gameObject.SetActive (false);
		maskRoot.gameObject.SetActive (false);

		mask.transform.localScale = Vector3.one * 2f * tutorial.maskSize;


		if (tutorial.popupType.Equals ("small")) {
			full.SetActive (false);
			small.SetActive (true);
			smallMessage.text = tutorial.message;

			// The small layout resets its button to a 30x30 collider at the centre and the
			// background to its default spot; a "box" step overrides both below.
			smallBtnBoxCollider.gameObject.transform.localPosition = new Vector3(0,0,0);
			smallBtnBoxCollider.size = new Vector3(30, 30, 1);
			smallBg.transform.localPosition = new Vector3(0,5.5f,-1);

		} else if (tutorial.popupType.Equals ("full")) {
			full.SetActive (true);
			small.SetActive (false);
			fullTitle.text = tutorial.title;
			fullMessage.text = tutorial.message;
			fullSprite.spriteName = tutorial.spriteName;

		}

		Camera cam = (Camera)arr [1];
		GameObject targetObj = (GameObject)arr [2];

		if (tutorial.isMask) {
			// InverseTransformPoint gives the target's position relative to the passed camera's
			// transform; its x and y become local positions, and z is replaced.
			Vector3 maskPos = cam.transform.InverseTransformPoint(targetObj.transform.position);
			maskRoot.SetActive (true);
			maskRoot.transform.localPosition = new Vector3 (maskPos.x, maskPos.y, 0);

		}


		if (!tutorial.arrowType.Equals ("none")) {
			Vector3 arrowPos = cam.transform.InverseTransformPoint(targetObj.transform.position);
			StartArrow (arrowPos, tutorial.arrowDirection);

			// For a box step the button shrinks to 3x3 on the target, so the tappable area sits
			// over the target.
			if(tutorial.arrowType.Equals("box")){
				smallBtnBoxCollider.gameObject.transform.localPosition = new Vector3 (arrowPos.x, arrowPos.y, 0);
				smallBtnBoxCollider.size = new Vector3(3, 3, 1);
				smallBg.transform.localPosition = new Vector3(0,0,-1);
			}
		} else {
			StopArrow ();
		}

		if (tutorial.isFinger) {
			Vector3 fingerPos = cam.transform.InverseTransformPoint(targetObj.transform.position);
			StartFinger (fingerPos);
		} else {
			StopFinger ();
		}

		// With no else branch, direction stays hidden from the reset above.
		if (tutorial.isDirection) {
			direction.gameObject.SetActive (true);

			Vector3 pos = cam.transform.InverseTransformPoint(targetObj.transform.position);
			direction.transform.localPosition = new Vector3 (pos.x, pos.y, -10);
		}
	}

	public void OnLeavePopup()
	{
		StopArrow ();
		StopFinger ();
	}




	void StartArrow(Vector3 tutorialPosition, ArrowDirection direction = ArrowDirection.Up){
		arrow.gameObject.SetActive (true);
		arrow.transform.localPosition = new Vector3 (tutorialPosition.x, tutorialPosition.y , -10);

		// None hides the arrow again and returns before any animation starts. Up, Down, RightUp,
		// RightDown and Left map to 0, 180, 315, 225 and 90 degrees about z, and any other value
		// keeps the previous rotation.
		if (direction == ArrowDirection.None) {
			arrow.gameObject.SetActive (false);
			return;
		} else if (direction == ArrowDirection.Up) {
			arrow.transform.eulerAngles = new Vector3 (0, 0, 0);
		} else if (direction == ArrowDirection.Down) {
			arrow.transform.eulerAngles = new Vector3 (0, 0, 180);
		} else if (direction == ArrowDirection.RightUp) {
			arrow.transform.eulerAngles = new Vector3 (0, 0, 315);
		}else if (direction == ArrowDirection.RightDown) {
			arrow.transform.eulerAngles = new Vector3 (0, 0, 225);
		} else if (direction == ArrowDirection.Left) {
			arrow.transform.eulerAngles = new Vector3 (0, 0, 90);
		}

		// Resetting y to -2.5 before the tween reads it makes every loop run from -2.5 to -1.5 and
		// yoyo back.
		arrowImg.transform.localPosition = new Vector3 (0, -2.5f, 0);
		Sequence sequence = new Sequence (new SequenceParms ().Loops (-1).Id ("StartArrowAnimation").Loops (-1, LoopType.Yoyo));

		sequence.Insert (0.0f, HOTween.To (arrowImg.transform, 0.5f, new TweenParms ().Prop ("localPosition",new Vector3(0, arrowImg.transform.localPosition.y + 1f,arrowImg.transform.localPosition.z)).Ease (EaseType.Linear)));
		
		sequence.Play ();


	}


	void StopArrow(){
		arrow.gameObject.SetActive (false);
		// Killing by id ends the endless loop; otherwise each StartArrow would leave another one
		// running.
		HOTween.Kill ("StartArrowAnimation");
	}

	void StartFinger(Vector3 tutorialPosition){
		finger.gameObject.SetActive (true);
		finger.transform.localPosition = new Vector3 (tutorialPosition.x, tutorialPosition.y , -10);
		// Scale is reset so each pulse runs from 1 to 0.8 and back.
		fingerImg.transform.localScale = Vector3.one;



		Sequence sequence = new Sequence (new SequenceParms ().Loops (-1).Id ("StartFingerAnimation").Loops (-1, LoopType.Yoyo));

		sequence.Insert (0.0f, HOTween.To (fingerImg.transform, 0.5f, new TweenParms ().Prop ("localScale",Vector3.one * 0.8f).Ease (EaseType.Linear)));
		
		sequence.Play ();


	}

	void StopFinger(){
		finger.gameObject.SetActive (false);
		HOTween.Kill ("StartFingerAnimation");
	}







	void Close(){
		Scene.ClosePopup("TutorialPopup", null);
	}

	void Close2(){

		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.ClosePopup("TutorialPopup", null);
	}

	void OnEscape()
	{
		Scene.ClosePopup("TutorialPopup", null);
	}
}
