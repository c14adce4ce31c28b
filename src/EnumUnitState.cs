/*
 * Unit states tagged with animation names; Feaver and DigComplete each pass two names.
 */
using UnityEngine;
using Spine.Unity;
public enum EnumUnitState 
{
	[LoopAnimation("idle" )] Idle,
	[LoopAnimation("fever_ready" ,"fever")] Feaver,
	[LoopAnimation("joy" ,"enter")] DigComplete,
	[LoopAnimationAttribute("walk" )] Walk,
	[LoopAnimation("enter")] LookFar,
  [LoopAnimation("groggy")] Groggy,
};
