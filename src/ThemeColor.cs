/*
 * Named palette colors, from primaries through grays to a button white.
 */
using UnityEngine;

public enum ThemeColor {
    Red,
    Green,
    Blue,
    Yellow,
    Orange,
    White,
    LightGray,
    DarkGray,
    Black,
    ButtonWhite
}
