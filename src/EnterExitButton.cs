/*
 * Enums naming the active control set and a cannon's transition states.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ControlsState
{
	None,
	Ball,
	Cannon
}

enum CannonState
{
	GoIn,
	GoOut,
	IsIn,
	IsOut
}
