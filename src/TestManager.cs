/*
 * Only in debug builds, keeps the spawner switched off every frame and, when T is pressed, places
 * a test group one unit down and left of the player and registers it in the grid.
 */
using UnityEngine;

public class TestManager : MonoBehaviour {
	public GameObject testGroupPrefab;
	public bool doContinueAfter;

	void Awake () {
		if (!Debug.isDebugBuild)
			gameObject.SetActive(false);
	}

	void Start () {
		GameManager.Current.spawner.gameObject.SetActive(false);
	}

	void Update () {
		GameManager.Current.spawner.gameObject.SetActive(false);

		GameObject test = null;
		if (Input.GetKeyDown(KeyCode.T)) {
			test = Instantiate(testGroupPrefab, GameManager.Current.player.transform.position + new Vector3(-1f, -1f), Quaternion.identity);
			test.GetComponent<Group>().updateGrid();
			// The re-enabled spawner stays on only because this object also deactivates, which
			// stops the Update that keeps switching the spawner off.
			if (doContinueAfter) {
				GameManager.Current.spawner.isEnabled = true;
				GameManager.Current.spawner.gameObject.SetActive(true);
				gameObject.SetActive(false);
			}
		}
	}
}
