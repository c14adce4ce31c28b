/*
 * A single Wait state, tagged with the looping animation wait.
 */
using UnityEngine;
using Spine.Unity;

public enum EnumPetState
{
	[LoopAnimation("wait")] Wait,

};
