using System;
using UnityEngine;

/// <summary>
/// Shows one view at a time and the modals over it. At start every view and modal is hidden and
/// the home view is shown. The back key goes to the current view while no modal is open.
/// </summary>
public class CanvasManager : MonoBehaviour {
	public static CanvasManager Current;

	public GameObject canvas;
	public GameObject adContainer;
	public BaseView homeView;
	public BaseView[] views;
	public BaseModalView[] modals;
	public PromptDialogScript promptDialog;
	public BaseView currentView;

	private void Awake() {
		if (Current == null) {
			Current = this;
		}
	}

	private void Start() {
		foreach (BaseView view in views) {
			view.canvasManager = this;
			view.gameObject.SetActive(false);
		}
		foreach (BaseModalView modal in modals) {
			modal.gameObject.SetActive(false);
		}
		ShowView(homeView.name);
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape) && !Array.Exists(modals, modal => modal.gameObject.activeSelf)) {
			currentView.OnBackPressed();
		}
	}

	/// <summary>
	/// The size of the ad container in pixels.
	/// </summary>
	public Vector2 GetAdContainerSize() {
		return adContainer.GetComponent<RectTransform>().sizeDelta;
	}

	/// <summary>
	/// The caller hides the view it leaves.
	/// </summary>
	public void ShowView(string name) {
		currentView = Array.Find(views, view => view.name == name);
		currentView.Show();
		EventManager.Current.RaiseViewChanged(name);
	}

	public void GoHome() {
		currentView.Hide();
		ShowView(homeView.name);
	}

	public void ShowModal(string name) {
		ShowModal(name, null);
	}

	public void ShowModal(string name, Action callback) {
		Array.Find(modals, modal => modal.name == name).Show(callback: callback);
	}

	public void ShowPromptModal(string title, string message, Action callback) {
		promptDialog.SetText(title, message);
		promptDialog.Show(callback: callback);
	}
}
