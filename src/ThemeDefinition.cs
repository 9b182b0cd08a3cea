/*
 * Holds one theme's palette; ThemeManager.GetColor reads these fields from the current theme
 * instance.
 */
using UnityEngine;

public class ThemeDefinition : MonoBehaviour {
	public Color colourRed;
	public Color colourGreen;
	public Color colourBlue;
	public Color colourYellow;
	public Color colourOrange;
	public Color colourWhite;
	public Color colourLightGray;
	public Color colourDarkGray;
	public Color colourBlack;
	public Color colourButtonWhite;
}
