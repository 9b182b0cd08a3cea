/*
 * The colour always comes from ThemeManager.ColorWithAlpha of the stored themeColor and alpha.
 * Each UpdateColor overload stores its arguments before repainting, so a later theme change keeps
 * them. ChangeColor fades between the old and new colour on the game clock.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colours its object's SpriteRenderer, Image or Text with a ThemeColor of the current theme, and
/// follows theme changes.
/// </summary>
public class UseThemeColor : MonoBehaviour {
	public ThemeColor themeColor;
	public float alpha = 1f;

	private void OnEnable() {
		// Subscribing and painting on enable means a theme change made while disabled is picked up
		// when the object is enabled again.
		EventManager.Current.OnThemeChanged += OnThemeChangedHandler;
		UpdateColor();
	}

	private void OnDisable() {
		EventManager.Current.OnThemeChanged -= OnThemeChangedHandler;
	}

	private void OnThemeChangedHandler(EventArgs e) {
		UpdateColor();
	}

	public void UpdateColor() {
		ApplyColor(ThemeManager.ColorWithAlpha(themeColor, alpha));
	}

	public void UpdateColor(ThemeColor themeColor) {
		UpdateColor(themeColor, alpha);
	}

	public void UpdateColor(ThemeColor themeColor, float alpha) {
		this.themeColor = themeColor;
		this.alpha = alpha;
		UpdateColor();
	}

	/// <summary>
	/// Moves to the colour over blockChangeColorTimeSeconds. An alpha of -1 keeps the current one.
	/// </summary>
	public IEnumerator ChangeColor(ThemeColor themeColor, float alpha) {
		AnimationController anim = AnimationController.Current;
		// The start colour is taken before the fields change, while the target is recomputed every
		// frame, so a theme change during the fade retargets it.
		Color from = ThemeManager.ColorWithAlpha(this.themeColor, this.alpha);
		this.themeColor = themeColor;
		if (alpha >= 0) {
			this.alpha = alpha;
		}
		float timer = 0f;
		while (timer <= anim.blockChangeColorTimeSeconds) {
			ApplyColor(Color.Lerp(from, ThemeManager.ColorWithAlpha(this.themeColor, this.alpha), anim.blockChangeColorAnimCurve.Evaluate(timer / anim.blockChangeColorTimeSeconds)));
			// The fade advances by GameManager.deltaTime, so it holds while Paused; the closing
			// UpdateColor lands exactly on the target colour.
			timer += GameManager.deltaTime;
			yield return null;
		}
		UpdateColor();
	}

	private void ApplyColor(Color color) {
		// Both a SpriteRenderer and a UI Graphic are coloured when present; Image and Text are
		// both Graphics.
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			spriteRenderer.color = color;
		}
		Graphic graphic = GetComponent<Graphic>();
		if (graphic != null) {
			graphic.color = color;
		}
	}
}
