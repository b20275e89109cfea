using UnityEngine;

namespace CommonBehaviour
{
	// Goal icon that BubbleMission flies from a popped piece to the goal counter and then destroys.
	public class MissionIconHandler : MonoBehaviour, IHandlerBase, IWidget
	{
		public tk2dSprite sprite;

		public void DoDataExchange()
		{
		}
	}
}
