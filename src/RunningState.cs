/*
 * Sub-states of a running game: Normal, DeletingLayers, ChoosingBomb and Bombing.
 */
using UnityEngine;

public enum RunningState {
	Normal,
	DeletingLayers,
	ChoosingBomb,
	Bombing
}
