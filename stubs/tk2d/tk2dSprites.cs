// Stand-in for 2D Toolkit (sprites, animator, camera, UI items): stored values only, nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName;
	public Color color = Color.white;
}

public class tk2dSprite : tk2dBaseSprite {}

public class tk2dSlicedSprite : tk2dBaseSprite {}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public void Play() {}
	public void Play(string name) {}
}

public class tk2dCamera : MonoBehaviour
{
	// Visible world rectangle of the camera on the same object, centred on it.
	public Rect ScreenExtents
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			float h = cam != null ? cam.orthographicSize * 2f : 16f;
			float w = h * Screen.width / Screen.height;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}
}

public class tk2dUIItem : MonoBehaviour {}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float Value;
	public float ContentLength;
	public float VisibleAreaLength;
}
