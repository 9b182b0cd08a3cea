using UnityEngine;

/// <summary>
/// The first touch of the frame, if any, with its position in the world.
/// </summary>
public class TouchAdapter {
	public bool isTouched;
	public TouchPhase phase;
	public Vector3 worldPosition;
}
