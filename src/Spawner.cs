using System.Collections;
using UnityEngine;

/// <summary>
/// Drops the groups. The next shape is chosen when the one before it spawns, so it can be swapped.
/// </summary>
public class Spawner : MonoBehaviour {
	public GameObject[] groups;
	public bool isEnabled;
	public GameObject nextGroup;

	/// <summary>
	/// Spawns after the delay, while enabled, active and in a game. The group lands in the top row
	/// at a random x where it fits.
	/// </summary>
	public IEnumerator SpawnNext(float delay) {
		yield return new WaitForSeconds(delay);

		GameState state = GameManager.Current.state;
		if (!isEnabled || !gameObject.activeInHierarchy || (state != GameState.Running && state != GameState.Paused)) {
			yield break;
		}

		if (nextGroup == null) {
			nextGroup = RandomGroup();
		}
		GameObject group = Instantiate(nextGroup);
		nextGroup = RandomGroup();

		int left = 0, right = 0;
		foreach (Transform child in group.transform) {
			left = Mathf.Min(left, Mathf.RoundToInt(child.localPosition.x));
			right = Mathf.Max(right, Mathf.RoundToInt(child.localPosition.x));
		}
		Vector2 target = new Vector2(Random.Range(0, Grid.Current.w - (right - left)), Grid.Current.h - 1);

		Group script = group.GetComponent<Group>();
		script.StartCoroutine(script.InitPosition(target, true));
	}

	/// <summary>
	/// Replaces the next shape by another one and returns the name of the replaced shape.
	/// </summary>
	public string SwapNext() {
		GameObject previous = nextGroup == null ? RandomGroup() : nextGroup;
		do {
			nextGroup = RandomGroup();
		} while (nextGroup == previous);
		return previous.name;
	}

	private GameObject RandomGroup() {
		return groups[Random.Range(0, groups.Length)];
	}
}
