/*
 * Fade direction as a signed value: FadeIn is -1 and FadeOut is 1.
 */
using UnityEngine;

public enum FadeDirection { FadeIn = -1, FadeOut = 1 }
