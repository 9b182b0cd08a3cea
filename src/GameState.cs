/*
 * Game lifecycle states; GameView checks Running and Paused to decide pause and back handling.
 */
using UnityEngine;

public enum GameState {
    Starting,
    Running,
    Paused,
    Ending,
    Ended
}
