using UnityEngine;

/// <summary>
/// Screen edges in world units. There is no ad banner here, so the usable area is the whole camera
/// view: 16 units high (orthographicSize 8) around the origin, 640:1136.
/// </summary>
public static class BunnyBannerAnchor
{
	/// <summary>Puts the object on the bottom edge of the usable screen (x and z kept).</summary>
	public static void SetBottomPosition(GameObject bottom)
	{
		Vector3 pos = bottom.transform.position;
		pos.y = -GetScreenSize().y / 2;
		bottom.transform.position = pos;
	}

	/// <summary>World size of the usable screen.</summary>
	public static Vector2 GetScreenSize()
	{
		return GetScreenSize2();
	}

	/// <summary>World size of the whole screen.</summary>
	public static Vector2 GetScreenSize2()
	{
		float h = 8f * 2;
		return new Vector2(h * Screen.width / Screen.height, h);
	}
}
