using UnityEngine;

public static class Extensions {
	public static TouchAdapter GetTouchAdapter(this MonoBehaviour behaviour) {
		TouchAdapter touchAdapter = new TouchAdapter();
		touchAdapter.isTouched = Input.touchCount > 0;
		if (touchAdapter.isTouched) {
			Touch touch = Input.GetTouch(0);
			touchAdapter.phase = touch.phase;
			touchAdapter.worldPosition = Camera.main.ScreenToWorldPoint(touch.position);
		}
		return touchAdapter;
	}

	/// <summary>
	/// A block sprite is one world unit across, so its world size is its scale.
	/// </summary>
	public static Vector3 GetWorldSize(this GameObject gameObject) {
		return gameObject.transform.lossyScale;
	}

	/// <summary>
	/// Degrees clockwise from up, from 0 to 360: right is 90, down 180, left 270.
	/// </summary>
	public static float Degrees2D(this Vector3 vector) {
		float degrees = Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg;
		return degrees < 0 ? degrees + 360 : degrees;
	}

	public static void CenterView(this GameObject gameObject) {
		gameObject.transform.localPosition = Vector3.zero;
	}
}
