using System.Collections.Generic;
using UnityEngine;

// The line of sparkles on the ribbon popups, faded in and out by the popups through each sprite's color.
public class LineParticle : MonoBehaviour
{
	public List<tk2dSprite> particleList = new List<tk2dSprite>();
}
