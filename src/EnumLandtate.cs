/*
 * Land states tagged with animation names; only Stage uses TargetAnimation.
 */
using UnityEngine;
using Spine.Unity;

public enum EnumLandtate
{
	[TargetAnimation ("enter")] Stage,
	[LoopAnimation   ("idle" )] Idle,
	[LoopAnimation   ("fever")] Fever,
};
