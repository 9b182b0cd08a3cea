/*
 * Placement check result; Valid by default, with groupTransform set only on group collisions.
 */
using UnityEngine;

public class BlockValidity {
	public BlockValidityStatus status;
	public Transform groupTransform;

	public BlockValidity() {
		status = BlockValidityStatus.Valid;
	}
}
