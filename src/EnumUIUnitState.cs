/*
 * One UI unit state, LookFar, tagged with the animation enter.
 */
using UnityEngine;
using Spine.Unity;

public enum EnumUIUnitState
{
	[LoopAnimation("enter")] LookFar,
}
