using System;
using UnityEngine;

/// <summary>
/// A dialog over the current view. Hide runs the callback given to Show, once.
/// </summary>
public class BaseModalView : MonoBehaviour {
	private Action callback;

	public void Show(Action callback = null) {
		this.callback = callback;
		this.gameObject.SetActive(true);
		AfterShow();
	}

	public void Hide() {
		this.gameObject.SetActive(false);
		Action afterHide = this.callback;
		this.callback = null;
		if (afterHide != null) {
			afterHide();
		}
	}

	public virtual void AfterShow() {
	}
}
