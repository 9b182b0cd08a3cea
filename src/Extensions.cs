using System;
using System.Collections;
using System.Collections.Generic;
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

	/// <summary>
	/// Runs the routines side by side and ends in the frame the last of them ends.
	/// </summary>
	public static IEnumerator WaitAll(this MonoBehaviour behaviour, IEnumerable<IEnumerator> routines) {
		int running = 0;
		foreach (IEnumerator routine in routines) {
			running++;
			behaviour.StartCoroutine(Then(routine, () => running--));
		}
		while (running > 0) {
			yield return null;
		}
	}

	private static IEnumerator Then(IEnumerator routine, Action done) {
		while (routine.MoveNext()) {
			yield return routine.Current;
		}
		done();
	}
}
