/*
 * Kinds of session: First, Upgrade or Standard.
 */
using UnityEngine;

public enum SessionType {
    First,
    Upgrade,
    Standard
}
