/*
 * Shows a score bar with star markers. Init stores the star thresholds, empties the bar and places
 * each star along it. SetProgress then fills the bar from a score and runs AnimationStar once for
 * each newly reached star. Every animation sequence is tagged with this component's instance id,
 * so the next Init can finish it before resetting. A star's effect sprite being active marks that
 * star as awarded, and only Init turns it off again.
 */
using UnityEngine;
using MiniJSON;
using Data;
using Holoville.HOTween;
using bubbleData;

public class BubbleProgress : MonoBehaviour {

	public tk2dProgress scoreProgress;
	public tk2dSprite[] stars;
	public tk2dSprite[] starEffects;
	public GameObject[] starEffectRoots;
	public  tk2dSprite[] starEffectParticle;
	public  ParticleSystem[] starParticle;

	/// <summary>
	/// The last entry is the score that fills the bar and the star positions are scaled against it;
	/// Init expects at least stars.Length entries.
	/// </summary>
	private int[] scores = new int[3];
	private Bounds bound;

	public void Init(int[] _scores){
		if(_scores == null || _scores.Length <= 0)return;

		HOTween.Complete(GetInstanceID().ToString());

		// Builds a zero-size box at the bar's position and grows it to the bar's renderer bounds,
		// so bound.size.x is the bar width used to place the stars.
		bound = new Bounds(scoreProgress.transform.position, Vector3.zero);
		bound.Encapsulate(scoreProgress.renderer.bounds);

		scoreProgress.Percent = 0f;

		scores = _scores;

		for (int i = 0; i < stars.Length; i++) {
			stars[i].spriteName = "bg_star-play";
			starEffectRoots[i].transform.localPosition = new Vector3(0, -8, -3);
			starEffectParticle[i].transform.localPosition = new Vector3(0, -8, -4);
			starEffectParticle[i].gameObject.SetActive(false);

			starEffects[i].gameObject.SetActive(false);
			starParticle[i].Stop();

			Vector3 pos = stars[i].transform.localPosition;
			if(scores[scores.Length - 1] == 0){
				pos.x = -(bound.size.x/2f);
			}else{
				// Places each star at its threshold's share of the bar, measured from its left
				// edge: with a width of 4 and thresholds {100, 200, 400}, the stars land at x =
				// -1, 0 and 2.
				pos.x = -(bound.size.x/2f) + (float)scores[i]/(float)scores[scores.Length - 1] * bound.size.x;
			}
			stars[i].gameObject.transform.localPosition = pos;
		}
	}

	public void SetProgress(ScoreInfo scoreInfo){

		int score = scoreInfo.score;
		// The bar is full at the last threshold and is not clamped, so a larger score gives a
		// percent above 100. A last threshold of zero shows it full.
		scoreProgress.Percent = scores[scores.Length - 1] == 0 ? 100f : (float)score/(float)scores[scores.Length - 1] * 100f;
		for (int i = 0; i < stars.Length; i++) {
			// Each reached threshold overwrites scoreInfo.star, so it ends one above the index of
			// the last threshold reached; when no threshold is reached it is left unchanged.
			if(score >= scores[i])
			{
				if(!starEffects[i].gameObject.activeSelf){
					AnimationStar(i);
				}
				scoreInfo.star = i+1;
			}
		}
	}


	private void AnimationStar(int index){
		
		SingletonMonoBehaviour<SoundManager>.Instance.Play(string.Format("play_star{0}", index+1), SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);

		starEffects[index].gameObject.SetActive(true);

		starEffects[index].transform.localScale = Vector3.zero;
		starEffects[index].color = new Color(1f, 1f, 1f, 0f);
		
		starEffectParticle[index].gameObject.SetActive(true);
		starEffectParticle[index].transform.localScale = Vector3.zero;
		starEffectParticle[index].color = new Color(1f, 1f, 1f, 1f);

		// When the whole sequence ends, the star's particle system starts and the expanding
		// particle sprite is hidden.
		Sequence seq = new Sequence(new SequenceParms().Id(GetInstanceID().ToString()).OnComplete(()=>{
			
				SingletonMonoBehaviour<SoundManager>.Instance.Play("play_progress", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
			
				starParticle[index].Play();
				starEffectParticle[index].gameObject.SetActive(false);
		}));
		seq.Insert(0, HOTween.To(starEffects[index].transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBounce)));
		seq.Insert(0f, HOTween.To(starEffects[index], 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f))));

		seq.Insert(0f, HOTween.To(starEffectParticle[index].transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one * 3f)));
		seq.Insert(0f, HOTween.To(starEffectParticle[index], 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f))));


		// The curved path runs from the effect's position, through a point 1 right and 0.5 down,
		// to the star's position offset by Vector3.back. It starts at 0.5 s, while the effect
		// shrinks to 0.3 and spins one full turn.
		Vector3[] path = new Vector3[]{starEffects[index].transform.position,
			new Vector3(starEffects[index].transform.position.x + 1f,  starEffects[index].transform.position.y - 0.5f, starEffects[index].transform.position.z),
			stars[index].transform.position + Vector3.back*1f};
		TweenParms parms = new TweenParms().Prop("position",
		                                         new Holoville.HOTween.Plugins.PlugVector3Path(path, PathType.Curved));

		seq.Insert(0.5f, HOTween.To(starEffectRoots[index].transform, 0.5f, parms));

		seq.Insert(0.5f, HOTween.To(starEffects[index].transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one * 0.3f)));


		seq.Insert(0.5f, HOTween.To(starEffects[index].transform, 0.5f, new TweenParms().Prop("localRotation", 
		                                                                                      new Holoville.HOTween.Plugins.PlugQuaternion(new Vector3(0f, 0f, -360f), EaseType.Linear, true).Beyond360())));
		seq.Play();
	}
}
