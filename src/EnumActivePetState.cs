/*
 * Pet states, each tagged with an animation name; WakeUp alone uses TargetAnimation and lacks
 * MethodStateAttibute.
 */
using UnityEngine;
using Spine.Unity;
using DorroNo;

public enum EnumActivePetState
{
	[LoopAnimation   ("idle1")][MethodStateAttibute]
	Idle,
	[LoopAnimation   ("idle2")][MethodStateAttibute]
	Sleep,
	[TargetAnimation ("idle3")]
	WakeUp,
	[LoopAnimation   ("walk" )][MethodStateAttibute]
	Walk,
	[LoopAnimation   ("fever")][MethodStateAttibute]
	Fever,
};
