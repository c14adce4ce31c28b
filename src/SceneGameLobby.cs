/*
 * Declares a lobby scene whose constructor and every lifecycle and tap override are empty, so it
 * adds no behavior.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using SWS;
using DorroNo;

class SceneGameLobby : XScene
{
	public SceneGameLobby()
	{
	}

	protected override void OnCreateScene()
	{
	}

	protected override void OnDestroyScene()
	{
	}

	protected override void OnEnterScene()
	{
	}

	protected override void OnExitScene()
	{
	}

	protected override void OnTap(Gesture gesture)
	{
	}
}
