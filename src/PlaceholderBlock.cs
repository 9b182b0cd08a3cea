/*
 * Scales a placeholder block in three coroutines: growing from zero, a delayed ripple from full
 * size toward an enlarged scale, and shrinking to zero. Each loop evaluates an AnimationController
 * curve at timer divided by duration, lerps the local scale and waits one frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PlaceholderBlock : MonoBehaviour {

	public IEnumerator StartAppear() {
		AnimationController anim = AnimationController.Current;
		float timer = 0;
		while (timer <= AnimationController.Current.placeholderBlockAppearTimeSeconds) {
			this.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(1f, 1f, 1f), anim.placeholderBlockAppearAnimCurve.Evaluate(timer / anim.placeholderBlockAppearTimeSeconds));
			timer += GameManager.deltaTime;
			yield return null;
		}
		// The loop can end before reaching the end of the curve. For example, a 0.25 s duration
		// with 0.1 s frames evaluates 0, 0.4 and 0.8, then exits at 0.3, so this line sets the
		// final scale.
		this.transform.localScale = new Vector3(1, 1, 1);
	}

	public IEnumerator StartRipple(float initialDelay) {
		AnimationController anim = AnimationController.Current;
		yield return new WaitForSeconds(initialDelay);
		float timer = 0;
		Vector3 normalScale = new Vector3(1f, 1f, 1f);
		// The ripple scales only x and y by blockAddToPlayerScaleTo and keeps z at 1.
		Vector3 rippleScale = new Vector3(anim.blockAddToPlayerScaleTo, anim.blockAddToPlayerScaleTo, 1);
		while (timer <= AnimationController.Current.blockAddToPlayerTimeSeconds) {
			if (this.transform == null) {
				// Block was added to the player as a child, no need to continue
				break;
			}
			this.transform.localScale = Vector3.Lerp(normalScale, rippleScale, anim.blockAddToPlayerAnimCurve.Evaluate(timer / anim.blockAddToPlayerTimeSeconds));
			timer += GameManager.deltaTime;
			yield return null;
		}
		this.transform.localScale = normalScale;
	}

	public IEnumerator StartHide() {
		AnimationController anim = AnimationController.Current;
		float timer = 0;
		while (timer <= AnimationController.Current.placeholderBlockHideTimeSeconds) {
			this.transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), Vector3.zero, anim.placeholderBlockHideAnimCurve.Evaluate(timer / anim.placeholderBlockHideTimeSeconds));
			timer += Time.deltaTime;
			yield return null;
		}
		this.transform.localScale = Vector3.zero; 
	}
}
