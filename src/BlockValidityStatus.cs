/*
 * Result of checking a block: valid, out of bounds, or colliding with a group.
 */
using UnityEngine;

public enum BlockValidityStatus {
	Valid,
	InvalidOutOfBounds,
	InvalidCollisionWithGroup
}
