using UnityEngine;

// Where the shot bubble parks: its cell and the world point the flight ends at.
public class ParkingStateInfo
{
	public Point destPoint;
	public Vector3 destPosition;
}
