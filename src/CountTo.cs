/*
 * Each BeginCount stops any count already running on this object and starts a new one, which
 * writes a whole number every frame and then the exact target.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts its Text up from 0 over countToDurationSeconds.
/// </summary>
public class CountTo : MonoBehaviour {
	public void BeginCount(int target) {
		StopAllCoroutines();
		StartCoroutine(Count(target));
	}

	private IEnumerator Count(int target) {
		Text text = GetComponent<Text>();
		float duration = AnimationController.Current.countToDurationSeconds;
		float timer = 0f;
		while (timer < duration) {
			// The cast truncates, so a target of 100 at half the duration shows 50.
			text.text = ((int)Mathf.Lerp(0, target, timer / duration)).ToString();
			timer += Time.deltaTime;
			yield return null;
		}
		text.text = target.ToString();
	}
}
