using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// w × h cells at the integer world points from (0, 0). Layer n is the square ring at Chebyshev
/// distance n around the player's centre.
/// </summary>
public class Grid : MonoBehaviour {
	public static Grid Current;

	public int w;
	public int h;
	public GameObject placeholderBlockPrefab;

	public Transform[,] grid;
	public PlaceholderBlock[,] placeholderGrid;

	private void Awake() {
		if (Current == null) {
			Current = this;
		}

		grid = new Transform[w, h];
		placeholderGrid = new PlaceholderBlock[w, h];
		for (int y = 0; y < h; ++y) {
			for (int x = 0; x < w; ++x) {
				GameObject placeholder = Instantiate(placeholderBlockPrefab, new Vector3(x, y), Quaternion.identity, transform);
				placeholderGrid[x, y] = placeholder.GetComponent<PlaceholderBlock>();
			}
		}
	}

	public Vector2 roundVec2(Vector2 v) {
		return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
	}

	public bool insideBorder(Vector2 pos) {
		return pos.x >= 0 && pos.x < w && pos.y >= 0 && pos.y < h;
	}

	public Transform getFromGrid(Vector2 pos) {
		return grid[(int)pos.x, (int)pos.y];
	}

	public void removeBlockAt(Vector3 position) {
		Vector2 v = roundVec2(position);
		if (insideBorder(v)) {
			grid[(int)v.x, (int)v.y] = null;
		}
	}

	public int getLayerSize(int layerNum) {
		return 2 * layerNum + 1;
	}

	/// <summary>
	/// The cells of the ring, null where empty or off the grid, and with onlyPlayerBlocks also where
	/// the block is not the player's.
	/// </summary>
	public Transform[] getLayer(Vector3 center, int layerNum, bool onlyPlayerBlocks) {
		Vector2 c = roundVec2(center);
		List<Transform> cells = new List<Transform>();
		for (int y = -layerNum; y <= layerNum; y++) {
			for (int x = -layerNum; x <= layerNum; x++) {
				if (Mathf.Abs(x) != layerNum && Mathf.Abs(y) != layerNum) {
					continue;
				}
				Vector2 v = new Vector2(c.x + x, c.y + y);
				Transform t = insideBorder(v) ? getFromGrid(v) : null;
				if (t != null && onlyPlayerBlocks && t.parent != GameManager.Current.player.transform) {
					t = null;
				}
				cells.Add(t);
			}
		}
		return cells.ToArray();
	}

	public bool hasFullLayers() {
		return getFullLayerNums().Count > 0;
	}

	/// <summary>
	/// A ring is full when it lies wholly on the grid and each of its cells holds a player block.
	/// </summary>
	private List<int> getFullLayerNums() {
		Vector2 c = roundVec2(GameManager.Current.player.transform.position);
		List<int> full = new List<int>();
		for (int n = 1; insideBorder(c - new Vector2(n, n)) && insideBorder(c + new Vector2(n, n)); n++) {
			if (getLayer(c, n, true).All(t => t != null)) {
				full.Add(n);
			}
		}
		return full;
	}

	public IEnumerator deleteFullLayers(float delay) {
		yield return new WaitForSeconds(delay);
		// The group that started this destroys itself soon, so the rest runs on the grid's own.
		StartCoroutine(DeleteFullLayers());
	}

	/// <summary>
	/// Clears the full rings, then slides the player's blocks outside them inwards, the inner ring
	/// first; blocks that land on one cell merge. Repeats while a ring is full.
	/// </summary>
	private IEnumerator DeleteFullLayers() {
		GameManager.Current.runningState = RunningState.DeletingLayers;
		AnimationController anim = AnimationController.Current;
		Transform player = GameManager.Current.player.transform;

		List<int> full;
		while ((full = getFullLayerNums()).Count > 0) {
			Vector2 c = roundVec2(player.position);
			List<Layer> layers = full.Select(n => new Layer(getLayer(c, n, true))).ToList();
			EventManager.Current.RaiseLayersCompleted(layers);
			AudioManager.Current.PlaySfx(AudioManager.Current.sfxCompleteSquare);
			foreach (Layer layer in layers) {
				foreach (Block block in layer.Blocks) {
					StartCoroutine(block.StartDelete());
				}
			}

			List<IEnumerator> moves = new List<IEnumerator>();
			foreach (Block block in player.GetComponentsInChildren<Block>().Where(b => !b.isDestroying)) {
				Vector2 offset = roundVec2(block.transform.position) - c;
				Vector2 moveBy = new Vector2(-Mathf.Sign(offset.x) * full.Count(n => n < Mathf.Abs(offset.x)), -Mathf.Sign(offset.y) * full.Count(n => n < Mathf.Abs(offset.y)));
				if (moveBy.x == 0 && moveBy.y == 0) {
					continue;
				}
				int ring = (int)Mathf.Max(Mathf.Abs(offset.x), Mathf.Abs(offset.y));
				int movingRingsInside = Enumerable.Range(full.Min() + 1, ring - full.Min() - 1).Count(n => !full.Contains(n));
				float delay = anim.blockMoveInitialDelayTimeSeconds + movingRingsInside * anim.blockMoveSubsequentDelayTimeSeconds;
				moves.Add(block.MoveBy(moveBy, delay));
			}
			yield return StartCoroutine(this.WaitAll(moves));
		}

		GameManager.Current.runningState = RunningState.Normal;
		StartCoroutine(GameManager.Current.spawner.SpawnNext(0));
	}
}
