/*
 * Cycles the background sky between day and night palettes, tweening the Back and Fore sprite
 * colors during play and setting them directly in the editor. SetDaySky stores the day palette
 * name, stops this behaviour's coroutines and schedules night. Each phase's callback schedules the
 * opposite phase, so day and night keep alternating, each lasting half of SecondTimeOfDay. Stage
 * events change only DayPaletteName; at night the new name waits until the next switch to day.
 */
using UnityEngine;
using DorroNo;
using DG.Tweening;
using System;
using DataModel;

/// <summary>
/// One named palette entry; GetSkyColor matches Name exactly and returns the first match.
/// </summary>
[System.Serializable]
public class StageSkyColor
{
	public Color Back;
	public Color Fore;
	public string Name;
}

public class Background : XBehaviour
{
	public string DayPaletteName = "Day";
	public string NightPaletteName = "Night";
	public UI2DSprite Back;
	public UI2DSprite Fore;
	/// <summary>
	/// Length of a full day plus night cycle in seconds; the default 360 gives 180 seconds of day
	/// and 180 of night.
	/// </summary>
	[Range(5f, 1000f)]
	public float SecondTimeOfDay = 360;
	public StageSkyColor[] Palette;
	public UI2DSprite Star;

	public bool IsNight { get; private set; }


	public void SetDaySky(string paletteName)
	{
		DayPaletteName = paletteName;
		StopAllCoroutines();
		ReserveNightSky();
		UpdateSkyColor(DayPaletteName);
	}

	protected override void OnInit()
	{
		Star.alpha = 0;

		int stageTID = GameApp.User.CurrentStageTID;
		StageData data = FindData<StageData>(stageTID);
		SetDaySky(data.BackgroundColorKey);
		AddEventListener(EventID.NextDigLand, HandleActiveStageChanged);
		AddEventListener(EventID.EnterEventStage, HandleEnterEventStage);
		AddEventListener(EventID.ExitEventStage, HandleExitEventStage);
	}

	/// <summary>
	/// 해당 팔레트 이름을 참조해서 반환합니다.
	/// </summary>
	private StageSkyColor GetSkyColor(string paletteName)
	{
		for (int i = 0; i < Palette.Length; i++)
		{
			if (Palette[i].Name == paletteName)
			{
				return Palette[i];
			}
		}
		// With no matching name the result is null, and UpdateSkyColor then leaves both colors as
		// they are.
		return null;
	}

	/// <summary>
	/// 해당 스테이지 TID가 주어지면 갱신합니다.
	/// </summary>
	private void UpdatePaletteName(int stageTID)
	{
		StageData data = FindData<StageData>(stageTID);
		if (data != null)
		{
			DayPaletteName = data.BackgroundColorKey;
			
		}
		else
		{
			// Stage TIDs without StageData fall back to the palette named "Day".
			DayPaletteName = "Day";
		}
		// At night only the name is stored; ReserveDaySky applies it when day returns.
		if (!IsNight)
		{
			UpdateSkyColor(DayPaletteName);
		}
	}

	/// <summary>
	/// 에디터 전용 갱신 처리
	/// </summary>
	void OnValidate()
	{
		Star.alpha = 0;
		UpdateSkyColor(DayPaletteName);
	}

	private void ReserveDaySky()
	{
		PerformWithDelay(SecondTimeOfDay * 0.5f, () => 
		{
			IsNight = false;
			Star.FadeTo(TweenArgs.Zero);
			UpdateSkyColor(DayPaletteName);
			ReserveNightSky();
		});
	}

	private void ReserveNightSky()
	{
		PerformWithDelay(SecondTimeOfDay * 0.5f, () => 
		{
			IsNight = true;

			// Fades the star sprite in to full alpha as night starts; ReserveDaySky fades it back
			// to zero.
			Star.FadeTo(new TweenArg<float>(1, 
				null,
				1.0f,
				0.5f,
				Ease.Linear));

			UpdateSkyColor(NightPaletteName);
			ReserveDaySky();
		});
	}

	private void UpdateSkyColor(string paletteName)
	{
		StageSkyColor skyColor = GetSkyColor(paletteName);
		if (skyColor != null)
		{
			if (Application.isPlaying)
			{
				// TweenCancel runs before each new tween so a quick second change replaces a
				// running tween.
				if (Back)
				{
					Back.TweenCancel();
					Back.ColorTo(new TweenArg<Color>(skyColor.Back));
				}
				if (Fore)
				{
					Fore.TweenCancel();
					Fore.ColorTo(new TweenArg<Color>(skyColor.Fore));
				}
			}
			else
			{
				// 에디터 상에서는 즉시 반영
				if (Back)
				{
					Back.color = skyColor.Back;
				}
				if (Fore)
				{
					Fore.color = skyColor.Fore;
				}
			}
		}
	}

	private void HandleActiveStageChanged(object sender, GameEventArgs e)
	{
		// The event carries the new stage under the key "StageTID".
		int tid = e.GetValue<int>("StageTID");
		UpdatePaletteName(tid);
	}

	private void HandleEnterEventStage(object sender, GameEventArgs e)
	{
		StageData data = FindData<StageData>(GameApp.User.CurrentEventStage.TID);
		UpdatePaletteName(GameApp.User.CurrentEventStage.TID);
	}

	private void HandleExitEventStage(object sender, GameEventArgs e)
	{
		StageData data = FindData<StageData>(GameApp.User.CurrentStageTID);
		UpdatePaletteName(GameApp.User.CurrentStageTID);
	}
}
