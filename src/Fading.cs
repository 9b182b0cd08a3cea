using UnityEngine;

/// <summary>
/// Moves a cover's alpha over fadeTime seconds: 1 hides the view, 0 shows it. FadeIn lowers it and
/// FadeOut raises it.
/// </summary>
public class Fading : MonoBehaviour {
	public float fadeTime;
	public float alpha = 1f;

	private FadeDirection fadeDir = FadeDirection.FadeIn;

	private void Update() {
		alpha = Mathf.Clamp01(alpha + (int)fadeDir * Time.deltaTime / fadeTime);
	}

	public void BeginFadeIn() {
		fadeDir = FadeDirection.FadeIn;
	}

	public void BeginFadeOut() {
		fadeDir = FadeDirection.FadeOut;
	}
}
