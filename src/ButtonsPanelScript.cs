using UnityEngine;

/// <summary>
/// The on-screen buttons of the Buttons scheme. They act as the player's own keys, only while the
/// game is Running and Normal.
/// </summary>
public class ButtonsPanelScript : MonoBehaviour {
	public bool IsVisible() {
		return this.gameObject.activeSelf;
	}

	public void Show() {
		this.gameObject.SetActive(true);
	}

	public void Hide() {
		this.gameObject.SetActive(false);
	}

	public void BtnLeft_Click() {
		TryMove(Vector3.left);
	}

	public void BtnRight_Click() {
		TryMove(Vector3.right);
	}

	public void BtnUp_Click() {
		TryMove(Vector3.up);
	}

	public void BtnDown_Click() {
		TryMove(Vector3.down);
	}

	public void BtnTurn_Click() {
		if (CanControl()) {
			GameManager.Current.player.TryRotate();
		}
	}

	private void TryMove(Vector3 direction) {
		if (CanControl()) {
			GameManager.Current.player.TryMove(direction);
		}
	}

	private bool CanControl() {
		return GameManager.Current.state == GameState.Running && GameManager.Current.runningState == RunningState.Normal;
	}
}
