using UnityEngine;

/// <summary>
/// A screen that CanvasManager shows and hides.
/// </summary>
public class BaseView : MonoBehaviour {
	public CanvasManager canvasManager;

	public virtual void Show() {
		this.gameObject.SetActive(true);
	}

	public virtual void Hide() {
		this.SetInactive();
	}

	/// <summary>
	/// Also called by name through Invoke.
	/// </summary>
	public void SetInactive() {
		this.gameObject.SetActive(false);
	}

	public virtual void OnBackPressed() {
	}
}
