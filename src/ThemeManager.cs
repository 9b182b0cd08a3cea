/*
 * Owns the active colour theme as an instantiated child prefab and answers colour lookups from its
 * ThemeDefinition. Awake installs the first theme in the array when none is set, ToggleDayNight
 * swaps between the day and night prefabs, and each change raises ThemeChanged so listeners can
 * read the colours again.
 */
using System;
using UnityEngine;

public class ThemeManager : MonoBehaviour {
	public const string DAY_THEME_NAME = "DayTheme";
	public const string NIGHT_THEME_NAME = "NightTheme";

	public static ThemeManager Current;

	public GameObject[] themes;
	public GameObject currentTheme;

	public static Color ColorWithAlpha(ThemeColor themeColor, float alpha) {
		Color baseColor = Current.GetColor(themeColor);
		// Only alpha is replaced; for example, Red with alpha 0.5 keeps Red's r, g and b.
		return new Color(baseColor.r, baseColor.g, baseColor.b, alpha);
	}

	private void Awake () {
		if (Current == null) {
			Current = this;
		}
		if (currentTheme == null) {
			ChangeTheme(themes[0]);
		}
	}

	private void ChangeTheme(GameObject themePrefab) {
		currentTheme = Instantiate(themePrefab, Vector3.zero, Quaternion.identity, transform);
		EventManager.Current.RaiseThemeChanged();
	}

	public void ToggleDayNight() {
		GameObject go = null;
		// Contains is used because Unity names instantiated copies with a (Clone) suffix; any name
		// without the day theme's name switches to day.
		if (currentTheme.name.Contains(DAY_THEME_NAME))
			go = GetThemeByName(NIGHT_THEME_NAME);
		else
			go = GetThemeByName(DAY_THEME_NAME);

		// Destroy takes effect at the end of the frame, but ChangeTheme replaces currentTheme at
		// once, so GetColor reads the new theme right away.
		Destroy(currentTheme);
		ChangeTheme(go);
	}

	private GameObject GetThemeByName(string name) {
		foreach (GameObject theme in themes) {
			if (theme.name == name)
				return theme;
		}
		return null;
	}

	public Color GetColor(ThemeColor themeColor) {
		ThemeDefinition themeDefinition = currentTheme.GetComponent<ThemeDefinition>();
		switch (themeColor) {
			case ThemeColor.Red: return themeDefinition.colourRed;
			case ThemeColor.Green: return themeDefinition.colourGreen;
			case ThemeColor.Blue: return themeDefinition.colourBlue;
			case ThemeColor.Yellow: return themeDefinition.colourYellow;
			case ThemeColor.Orange: return themeDefinition.colourOrange;
			case ThemeColor.White: return themeDefinition.colourWhite;
			case ThemeColor.LightGray: return themeDefinition.colourLightGray;
			case ThemeColor.DarkGray: return themeDefinition.colourDarkGray;
			case ThemeColor.Black: return themeDefinition.colourBlack;
			case ThemeColor.ButtonWhite: return themeDefinition.colourButtonWhite;
			default: throw new Exception("Not configured color mapping for ThemeColor - " + themeColor.ToString());
		}
	}
}
