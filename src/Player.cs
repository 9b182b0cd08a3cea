/*
 * Moves and rotates the player's cluster of child blocks on the grid from keyboard, tap or swipe
 * input, and absorbs any group it bumps into. Each move or rotation is applied to the transform
 * first, then checked by getBlockValidity against the border and Grid.Current.grid, and is either
 * committed with updateGrid or undone. A collision with a group starts coroutines that pull the
 * group's blocks into the player and renumber layers, then either deletes full layers or spawns
 * the next group. The grid also holds the player's own blocks, so the collision check skips cells
 * whose block belongs to this transform.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class Player : MonoBehaviour {
	public float rotateTouchRadiusBlockRatio;
	public GameObject centerBlock;

	private Vector3 startTouchPos;

	void Start() {
		// Assumes the first child is the centre block; its world width sets the tap radius used in
		// Update.
		centerBlock = this.transform.GetChild(0).gameObject;
	}

	void Update() {

		// Ignore touches for player when another UI element has been selected
		EventSystem eventSystem = EventSystem.current;
		if (eventSystem.currentSelectedGameObject != null) {
			return;
		}

		if (GameManager.Current.state != GameState.Running || GameManager.Current.runningState != RunningState.Normal) {
			return;
		}

		TouchAdapter touchAdapter = this.GetTouchAdapter();

		// Keys are checked before touches in one else-if chain, so at most one action runs per
		// frame and a key press wins over a touch in the same frame.
		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			TryMove(Vector3.left);
		} else if (Input.GetKeyDown(KeyCode.RightArrow)) {
			TryMove(Vector3.right);
		} else if (Input.GetKeyDown(KeyCode.UpArrow)) {
			TryMove(Vector3.up);
		} else if (Input.GetKeyDown(KeyCode.DownArrow)) {
			TryMove(Vector3.down);
		} else if (Input.GetKeyDown(KeyCode.Space)) {
			TryRotate();
		} else if (AppDataManager.AppData.controlScheme == ControlScheme.Taps && touchAdapter.isTouched && touchAdapter.phase == TouchPhase.Began) {
			Vector3 touchPos = touchAdapter.worldPosition;
			Vector3 touchVector = touchPos - transform.position;
			// A tap inside this radius of the player's position rotates; for example, a ratio of
			// 1.5 with a block 0.8 wide gives a radius of 1.2 world units.
			float radius = rotateTouchRadiusBlockRatio * centerBlock.GetWorldSize().x;
			float magnitude = Vector3.Magnitude(touchVector);
			if (magnitude < radius) {
				TryRotate();
			} else {
				Vector2 direction = GetDirectionFromTouchVector(touchVector);
				TryMove(direction);
			}
		} else if (AppDataManager.AppData.controlScheme == ControlScheme.Swipes && touchAdapter.isTouched && touchAdapter.phase == TouchPhase.Began) {
			// A swipe spans two frames: Began records the start point here, and Ended below
			// measures the vector from it.
			startTouchPos = touchAdapter.worldPosition;
		} else if (AppDataManager.AppData.controlScheme == ControlScheme.Swipes && touchAdapter.isTouched && touchAdapter.phase == TouchPhase.Ended) {
			Vector3 touchPos = touchAdapter.worldPosition;
			Vector3 touchVector = touchPos - startTouchPos;
			float magnitude = Vector3.Magnitude(touchVector);
			// A swipe shorter than this threshold counts as a tap and rotates instead of moving.
			if (magnitude < Settings.Current.swipeMagnitudeAsWorldRatio) {
				TryRotate();
			} else {
				Vector2 direction = GetDirectionFromTouchVector(touchVector);
				TryMove(direction);
			}
		}
	}

	public void TryMove(Vector3 direction) {
		// Check validity, if valid no collision
		transform.position += direction;
		// The move is applied before the check because getBlockValidity reads the children's
		// current world positions.
		BlockValidity validity = getBlockValidity();
		if (validity.status == BlockValidityStatus.Valid) {
			updateGrid();
		} else { 
			// Reverse and handle collision

			// First reverse the move
			transform.position += (direction * -1);

			// Only a group collision triggers absorption; an out-of-bounds result just keeps the
			// reversed move.
			if (validity.status == BlockValidityStatus.InvalidCollisionWithGroup) {
				Group groupCollided = validity.groupTransform.GetComponent<Group>();
				// The block count is read before addBlocksToPlayer starts, so the timing below
				// uses the group's size at the moment of the collision.
				int numBlocksMoving = groupCollided.getNumBlocks();
				StartCoroutine(groupCollided.addBlocksToPlayer());
				StartCoroutine(updateBlockLayerNumbers());
				// This duration is passed as the delay to whichever follow-up runs below.
				float totalTimeForBlocksToAdd = groupCollided.calculateTimeToAddBlocks(numBlocksMoving);
				if (Grid.Current.hasFullLayers()) {
					StartCoroutine(Grid.Current.deleteFullLayers(totalTimeForBlocksToAdd));
				} else {
					Spawner spawner = GameManager.Current.spawner;
					StartCoroutine(spawner.SpawnNext(totalTimeForBlocksToAdd));
				}

			}
			
		}
	}

	public void TryRotate() {
		// Do move
		transform.Rotate(0, 0, -90);

		// Check rotation results in valid block positions
		BlockValidity validity = getBlockValidity();
		// The -90 turn about z is clockwise; an invalid result is undone by the matching +90 and
		// the grid is left as it was.
		if (validity.status == BlockValidityStatus.Valid) {
			updateGrid();
		} else {
			transform.Rotate(0, 0, 90);
		}
	}

	public void Reset () {
		transform.rotation = Quaternion.identity;

		Block[] blocks = GetComponentsInChildren<Block>();
		foreach (Block block in blocks) {
			Destroy(block.gameObject);
		}

		this.gameObject.SetActive(true);

		// Destroy only takes effect at the end of the frame, so the grid refresh runs one second
		// later, after the destroyed blocks have stopped being children.
		Invoke("updateGrid", 1);
	}

	public IEnumerator StartAppear() {
		// Centres the player on the middle placeholder cell; for example, w = h = 9 picks index
		// [4, 4] through integer division.
		Vector3 middle = Grid.Current.placeholderGrid[Grid.Current.w/2, Grid.Current.h/2].transform.position;
		transform.position = middle;
		AnimationController anim = AnimationController.Current;
		float timer = 0;
		// The timer can pass the duration before the curve reaches its end, so the scale is set to
		// exactly one after the loop.
		while (timer <= AnimationController.Current.playerAppearTimeSeconds) {
			this.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(1f, 1f, 1f), anim.playerAppearAnimCurve.Evaluate(timer / anim.playerAppearTimeSeconds));
			timer += GameManager.deltaTime;
			yield return null;
		}
		this.transform.localScale = new Vector3(1,1,1);
	}

	public IEnumerator StartEndGame() {
		AnimationController anim = AnimationController.Current;
		Block[] blocks = transform.GetComponentsInChildren<Block>();
		foreach (Block block in blocks) {
		}
		float timer = 0;
		// Shrinks the player from full size to zero with the appear duration and curve, then sets
		// the scale exactly to zero.
		while (timer <= AnimationController.Current.playerAppearTimeSeconds) {
			this.transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), Vector3.zero, anim.playerAppearAnimCurve.Evaluate(timer / anim.playerAppearTimeSeconds));
			timer += GameManager.deltaTime;
			yield return null;
		}
		this.transform.localScale = Vector3.zero;
	}

	private Vector2 GetAnchor() {
		int left = -1, bottom = -1, right = -1, top = -1;
		foreach (Transform block in transform) {
			Vector2 pos = Grid.Current.roundVec2(block.localPosition);
			if (left == -1 || pos.x < left) {
				left = (int)pos.x;
			}
			if (bottom == -1 || pos.y < bottom) {
				bottom = (int)pos.y;
			}
			if (right == -1 || pos.x > right) {
				right = (int)pos.x;
			}
			if (top == -1 || pos.y > top) {
				top = (int)pos.y;
			}
		}

		return new Vector2(left + right, top + bottom);
	}

	private Vector2 GetDirectionFromTouchVector(Vector3 touchVector) {
		// Sorts the angle into quarters: [45,135) gives right, [135,225) down, [225,315) left, and
		// any other value, such as 10 or 330, up.
		float theta = touchVector.Degrees2D();
		if (theta >= 45 && theta < 135) {
			return Vector2.right;
		}
		if (theta >= 135 && theta < 225) {
			return Vector2.down;
		}
		if (theta >= 225 && theta < 315) {
			return Vector2.left;
		}
		return Vector2.up;
	}

	private BlockValidity getBlockValidity() {
		// The check starts as Valid and stops at the first failing child, so groupTransform names
		// only the group that block hit.
		BlockValidity result = new BlockValidity();
		foreach (Transform block in transform) {
			// Rounding the world position gives the grid cell. The border check comes before the
			// collision check, so the grid lookup only sees in-bounds cells.
			Vector2 v = Grid.Current.roundVec2(block.position);

			// Check if inside border
			if (!isBlockInsideBorder(v)) {
				result.status = BlockValidityStatus.InvalidOutOfBounds;
				break;
			}

			// Check if collided
			if (isBlockCollided(v)) {
				result.status = BlockValidityStatus.InvalidCollisionWithGroup;
				result.groupTransform = getCollidedBlockTransform(v).parent;
				break;
			}
		}

		return result;
	}

	private bool isBlockInsideBorder(Vector2 v) {
		return Grid.Current.insideBorder(v);
	}

	private bool isBlockCollided(Vector2 v) {
		Transform collidedBlock = getCollidedBlockTransform(v);
		// The player's own blocks stay registered in the grid, so a cell counts as a collision
		// only when its block's parent is another transform.
		if (collidedBlock != null && collidedBlock.parent != transform) {
			return true;
		}
		return false;
	}

	private Transform getCollidedBlockTransform(Vector2 pos) {
		return Grid.Current.getFromGrid(pos);
	}

	public IEnumerator updateBlockLayerNumbers() {
		// Skip starting block because we know it is the first one
		for (int layerNum = 1; layerNum < Grid.Current.w; layerNum++) {
			Transform[] layerBlocks = Grid.Current.getLayer(transform.position, layerNum, true);
			// Any exception while reading a layer ends the scan without propagating, and later
			// layers keep their old numbers.
			try {
				if (!layerBlocks.Any(t => t != null)) {
					// All nulls in layer so we've gone past the lowest part of the group
					break;
				}

				foreach (Transform t in layerBlocks) {
					// It is normal for one transform to be null (resulting in a skip)
					if (t == null) {
						continue;
					}

					Block block = t.GetComponent<Block>();

					if (block != null) {
						StartCoroutine(block.ChangeLayer(layerNum));
					}
				}
			} catch (System.Exception) {
				break;
			}
		}

		// All the work runs at once when the coroutine starts; this single yield only ends it.
		yield return null;
	}

	public void updateGrid() {
		// Remove old children from grid
		for (int y = 0; y < Grid.Current.h; ++y) {
			for (int x = 0; x < Grid.Current.w; ++x) {
				if (Grid.Current.grid[x, y] != null) {
					// Only cells owned by the player are cleared, so other groups' entries stay in
					// place.
					if (Grid.Current.grid[x, y].parent == transform) {
						Grid.Current.grid[x, y] = null;
					}
				}
			}
		}

		// Add new children to grid
		foreach (Transform block in transform) {
			// Every child must be inside the grid here. TryMove and TryRotate call this only after
			// getBlockValidity passes, because an out-of-range cell would be an invalid array
			// index.
			Vector2 v = Grid.Current.roundVec2(block.position);
			Grid.Current.grid[(int)v.x, (int)v.y] = block;
		}
	}
}
