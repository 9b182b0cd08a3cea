using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message that floats up from where it is shown and then removes itself.
/// </summary>
public class GameMessage : MonoBehaviour {
	public float floatTimeSeconds;

	public void InitWithMessage(Vector3 position, string message) {
		transform.position = position;
		GetComponent<Text>().text = message;
		StartCoroutine(FloatUp());
	}

	private IEnumerator FloatUp() {
		Vector3 start = transform.position;
		float timer = 0f;
		while (timer < floatTimeSeconds) {
			transform.position = start + Vector3.up * timer;
			timer += Time.deltaTime;
			yield return null;
		}
		Destroy(gameObject);
	}
}
