/*
 * Nine states tagged with LoopAnimation names built from the lowercased member name with a guide
 * prefix, so Idle_1 pairs with guide_idle_1.
 */
using UnityEngine;
using Spine.Unity;

public enum EnumSpecialState
{
	[LoopAnimation("guide_idle_1")] Idle_1,
	[LoopAnimation("guide_idle_2")] Idle_2,
	[LoopAnimation("guide_idle_3")] Idle_3,
	[LoopAnimation("guide_idle_4")] Idle_4,

	[LoopAnimation("guide_finish_1")] Finish_1,
	[LoopAnimation("guide_finish_2")] Finish_2,
	[LoopAnimation("guide_finish_3")] Finish_3,
	[LoopAnimation("guide_finish_4")] Finish_4,
	
	[LoopAnimation("guide_search")] Search,
};
