using UnityEngine;

/// <summary>
/// Game values set in the scene.
/// </summary>
public class Settings : MonoBehaviour {
	public static Settings Current;

	public int numStartWithChangeNext;
	public int numStartWithBomb;
	public float secondsBetweenLevelChange;
	public int maxLevel;
	public int pointsForBlock;
	/// <summary>
	/// A swipe shorter than this, in world units, turns the player.
	/// </summary>
	public float swipeMagnitudeAsWorldRatio;
	public Sprite spriteMoon;
	public Sprite spriteSun;

	private void Awake() {
		if (Current == null) {
			Current = this;
		}
	}
}
