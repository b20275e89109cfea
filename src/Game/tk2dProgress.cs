using UnityEngine;

// Progress bar with its fill given in percent (0..100); tweened by name "Percent".
public class tk2dProgress : MonoBehaviour
{
	[SerializeField]
	private float percent;

	public float Percent
	{
		get { return percent; }
		set { percent = Mathf.Clamp(value, 0f, 100f); }
	}
}
