using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bomb: a click chooses it, and the next tap on the grid deletes the player's blocks in the
/// 3 × 3 cells around the tapped cell, and those it cuts off from the player's centre.
/// </summary>
public class FeatureBombPanel : MonoBehaviour {
	public GameObject LblCount;

	private void Update() {
		if (GameManager.Current.state != GameState.Running || GameManager.Current.runningState != RunningState.ChoosingBomb) {
			return;
		}

		TouchAdapter touchAdapter = this.GetTouchAdapter();
		if (touchAdapter.isTouched && touchAdapter.phase == TouchPhase.Began) {
			Vector2 cell = Grid.Current.roundVec2(touchAdapter.worldPosition);
			if (Grid.Current.insideBorder(cell)) {
				StartCoroutine(Explode(cell));
			}
		}
	}

	public void BtnBomb_Click() {
		if (AppDataManager.AppData.numBomb > 0 && GameManager.Current.state == GameState.Running && GameManager.Current.runningState == RunningState.Normal) {
			AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
			GameManager.Current.runningState = RunningState.ChoosingBomb;
		}
	}

	/// <summary>
	/// The player's centre is not a Block, so it stays.
	/// </summary>
	private IEnumerator Explode(Vector2 cell) {
		GameManager.Current.runningState = RunningState.Bombing;
		// The tapped cell is ring 0 around itself, and ring 1 the cells beside it.
		List<Block> blocks = Grid.Current.getLayer(cell, 0, true).Concat(Grid.Current.getLayer(cell, 1, true))
			.Where(t => t != null && t.GetComponent<Block>() != null)
			.Select(t => t.GetComponent<Block>()).ToList();

		Coroutine deleting = StartCoroutine(this.WaitAll(blocks.Select(block => block.StartDelete()).ToList()));
		AudioManager.Current.PlaySfx(AudioManager.Current.sfxBombExplode);
		EventManager.Current.RaiseFeatureBombExploded(blocks);

		AppDataManager.AppData.numBomb--;
		AppDataManager.Save();
		UpdateDisplay(animate: false);

		yield return deleting;
		// The player's blocks beyond the first empty ring around its centre (the rule of
		// Player.updateBlockLayerNumbers) are cut off from it.
		Vector3 center = GameManager.Current.player.transform.position;
		int emptyLayerNum = 1;
		while (emptyLayerNum < Grid.Current.w && Grid.Current.getLayer(center, emptyLayerNum, true).Any(t => t != null)) {
			emptyLayerNum++;
		}
		List<Block> cutOff = new List<Block>();
		for (int layerNum = emptyLayerNum + 1; layerNum < Grid.Current.w; layerNum++) {
			cutOff.AddRange(Grid.Current.getLayer(center, layerNum, true).Where(t => t != null).Select(t => t.GetComponent<Block>()));
		}
		foreach (Block block in cutOff) {
			StartCoroutine(block.StartDeleteCutOff());
		}
		EventManager.Current.RaiseBlocksCutOff(cutOff);
		// The tap is the bomb's: the player reads touches again only once it is lifted.
		while (Input.touchCount > 0) {
			yield return null;
		}
		GameManager.Current.runningState = RunningState.Normal;
	}

	/// <summary>
	/// Shows the bombs left, counted up when animate.
	/// </summary>
	public void UpdateDisplay(bool animate) {
		if (animate) {
			LblCount.GetComponent<CountTo>().BeginCount(AppDataManager.AppData.numBomb);
		} else {
			LblCount.GetComponent<Text>().text = AppDataManager.AppData.numBomb.ToString();
		}
	}
}
