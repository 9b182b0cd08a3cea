/*
 * Player input modes; Buttons makes GameView show its on-screen button panel.
 */
using UnityEngine;

public enum ControlScheme {
    Taps,
    Swipes,
    Buttons
}
