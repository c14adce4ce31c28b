/*
 * Runs the main game scene. On creation it stores the login time, opens a session window that it
 * checks every five minutes, polls version info every second for maintenance or a forced update,
 * and subscribes handlers to numeric game events. On entering it starts background music,
 * autosaves every five minutes, and runs a coroutine that shows entry popups one after another
 * before setting IsEnterComplete. Music is chosen from m_isEventStage, m_fever and the current
 * stage, so the handlers that change these call PlayBGM again. The session, maintenance and update
 * dialogs freeze Time.timeScale and restore it before changing scene.
 */
using UnityEngine;
using DorroNo;
using DorroNo.External;
using System.Collections;
using System;

public class SceneGameMain : XScene
{
	public DlgMainMenu MainMenu;

	public UCHud Hud;

	public GameRule Rule;

	public UCHudPackage hudPackage;

	public AudioClip InGameMusic;

	public AudioClip ClearStageMusic;

	public AudioClip StoryModeMusic;

	public AudioClip TitleMusic;

	public AudioClip FeverMusic;

	public AudioClip GasBrickMusic;

	public AudioClip EventStageMusic;

	/// <summary>
	/// Set and cleared by the enter and exit event stage handlers; when true, PlayBGM picks the
	/// event stage track before any other.
	/// </summary>
	private bool m_isEventStage;

	/// <summary>
	/// Name of the track PlayBGM last started, compared so the same track is not restarted.
	/// </summary>
	private string m_playingMusic;

	private bool m_fever;

	public string AppleId;

	public string AndroidPackageId = "com.obterel.digland";

	[Space]
	[DisplayName("Editor.GameMainTitleStart")]
	public bool ForceTitleStart;

	/// <summary>
	/// Session window: the ticket is refreshed after kAddSecForNextSession (4 hours) and the
	/// session expires after kAddSecForExpiredSession (21 hours), both counted from
	/// m_sessionStartTime.
	/// </summary>
	private DateTime m_sessionStartTime;

	private DateTime m_nextSessionTime;

	private DateTime m_maxSessionTime;

	private const float kAddSecForNextSession = 14400f;

	private const float kAddSecForExpiredSession = 75600f;

	public bool IsEnterComplete { get; set; }

	protected override void OnCreateScene()
	{
		// The previous login time is read before the key is overwritten with the current UTC time.
		string lastLoginTime = PlayerPrefs.GetString("LastLoginTime", string.Empty);
		string now = DateTime.UtcNow.ToString();
		PlayerPrefs.SetString("LastLoginTime", now);
		IsEnterComplete = false;
		m_sessionStartTime = DateTime.UtcNow;
		// Uses literals equal to the constants. Example: a start at 10:00 UTC gives a next refresh
		// at 14:00 and expiry at 07:00 the next day.
		m_nextSessionTime = m_sessionStartTime.AddSeconds(14400.0);
		m_maxSessionTime = m_sessionStartTime.AddSeconds(75600.0);
		// The first check runs after 300 seconds and then every 300 seconds, so expiry or a due
		// refresh is noticed up to five minutes late.
		InvokeRepeating("InvokeUpdateSessionTime", 300f, 300f);
		Lw.Debug("SessionStartTime, {0}", m_sessionStartTime);
		Lw.Debug("NextSessionTime, {0}", m_nextSessionTime);
		Lw.Debug("MaxSessionTime, {0}", m_maxSessionTime);
		if (MainMenu != null)
		{
			MainMenu.gameObject.SetActive(value: true);
		}
		AddEventListener(2003, HandleTapMenuOpen);
		AddEventListener(2006, HandleTapHudCargo);
		AddEventListener(2007, HandleTapItemShop);
		AddEventListener(2004, HandleTapBuyGameMoney);
		AddEventListener(2005, HandleTapBuyCash);
		AddEventListener(2, HandleFeverBegan);
		AddEventListener(3, HandleFeverEnded);
		AddEventListener(4513, HandleBrickChanged);
		AddEventListener(5004, HandleTapRetry);
		AddEventListener(6001, HandleMuteBGMUpdated);
		AddEventListener(4607, HandleUseItemVideoSkip);
		AddEventListener(1010, HandleEnterEventStage);
		AddEventListener(1011, HandleExitEventStage);
		// Polls version state every second; the maintenance and update dialogs are guarded so each
		// opens only once.
		InvokeRepeating("UpdateVersionInfo", 1f, 1f);
	}

	private void UpdateVersionInfo()
	{
		// Maintenance wins: the forced update check runs only when not in maintenance.
		if (!CheckIsMaintenance())
		{
			CheckNeedForceUpdate();
		}
	}

	private void InvokeUpdateSessionTime()
	{
		// Expiry is checked before refresh, so a past-due session ends even if a refresh was also
		// due.
		if (DateTime.UtcNow >= m_maxSessionTime)
		{
			Time.timeScale = 0f;
			DlgMessageBox.Show(Localization.Get("SESSION_EXPIRED"), MessageBoxType.Ok, delegate(EzDialog dlg)
			{
				Time.timeScale = 1f;
				ChangeScene("GameTitle", "FadeLoading");
			}, "OK", "TEXT_NOTICE");
			// Stops this timer so the expiry dialog is shown once.
			CancelInvoke("InvokeUpdateSessionTime");
		}
		else if (DateTime.UtcNow >= m_nextSessionTime)
		{
			Lw.Debug("세션 티켓 재 요청 시작.");
			// The next refresh time is pushed forward before the request, so later ticks do not
			// send another request while this one is pending. After a failure the next attempt
			// waits four hours, and the expiry time stays unchanged.
			m_nextSessionTime = DateTime.UtcNow.AddSeconds(14400.0);
			Lw.Debug("Updated - NextSessionTime, {0}", m_nextSessionTime);
			PlayFabLogin.UpdateSessionTicket(delegate(bool success)
			{
				if (success)
				{
					// On success the whole window restarts from now, moving expiry to 21 hours
					// after the success.
					m_sessionStartTime = DateTime.UtcNow;
					m_nextSessionTime = m_sessionStartTime.AddSeconds(14400.0);
					m_maxSessionTime = m_sessionStartTime.AddSeconds(75600.0);
					Lw.Debug("세션 티켓 재 요청 완료.");
					Lw.Debug("Updated - SessionStartTime, {0}", m_sessionStartTime);
					Lw.Debug("Updated - NextSessionTime, {0}", m_nextSessionTime);
					Lw.Debug("Updated - MaxSessionTime, {0}", m_maxSessionTime);
				}
				else
				{
					Lw.Debug("세션 티켓 재 요청 실패.");
				}
			});
		}
	}

	protected override void OnDestroyScene()
	{
		// Cancels every pending Invoke on this object: the session timer, the version poll and the
		// autosave.
		CancelInvoke();
	}

	protected override void OnEnterScene()
	{
		MainMenu.gameObject.SetActive(value: false);
		PlayBGM();
		StartCoroutine(CoSceneEnterPopup());
		// Autosaves every 300 seconds while the scene is active.
		InvokeRepeating("SaveGame", 300f, 300f);
	}

	private void SaveGame()
	{
		GameApp.SaveUserDataAsync();
	}

	private IEnumerator CoSceneEnterPopup()
	{
		// Polls every 0.1 seconds until no FadeSceneLoader remains, then waits 0.5 seconds more
		// before any popup.
		FadeSceneLoader loader = FindObjectOfType<FadeSceneLoader>();
		while (loader != null)
		{
			yield return new WaitForSeconds(0.1f);
			loader = FindObjectOfType<FadeSceneLoader>();
		}
		yield return new WaitForSeconds(0.5f);
		// keepWait is captured by each callback. A step sets it true, its dialog or request
		// callback clears it, and WaitWhile holds the coroutine until then, so popups appear one
		// at a time.
		bool keepWait = false;
		// The web notice shows at most once per 24 hours; the time is recorded before the notice
		// opens.
		if (UtcTimeTable.IsTimeOverHour("LoginWebNotice", 24.0))
		{
			UtcTimeTable.RecordTime("LoginWebNotice");
			keepWait = true;
			UGUIWebNotice.Show(delegate
			{
				keepWait = false;
			});
			yield return new WaitWhile(() => keepWait);
		}
		// Before the tutorial is cleared the remaining popups are skipped, but IsEnterComplete is
		// still set.
		if (!GameApp.User.IsClearTutorial())
		{
			IsEnterComplete = true;
			yield break;
		}
		int reconnectBouns = PlayerPrefs.GetInt("ReconnectOverAnHour");
		// The flag is reset to 0 before the request, so the welcome back call runs only once each
		// time the flag is set.
		if (reconnectBouns == 1)
		{
			keepWait = true;
			PlayerPrefs.SetInt("ReconnectOverAnHour", 0);
			PlayFabService.ExecuteWithoutPlayStreamEvent("WelcomeBack", new
			{
			}, delegate(PlayFab.Json.JsonObject result)
			{
				keepWait = false;
				if (result != null)
				{
					int offlineMinute = (int)DorroNo.External.SimpleJsonEx.GetDoubleValue(result, "OfflineMinute");
					// Stored only if over 60 minutes and larger than the saved value, which
					// defaults to -1. Example: 90 with a saved 45 stores 90; 50 is ignored.
					if (offlineMinute > 60)
					{
						int savedMinute = PlayerPrefs.GetInt("ReconnectRewardTimeFactor", -1);
						if (offlineMinute > savedMinute)
						{
							PlayerPrefs.SetInt("ReconnectRewardTimeFactor", offlineMinute);
							DorroNo.Log.Trace("Updated welcome back time. {0} min.", offlineMinute);
						}
					}
				}
			}, true);
		}
		// If no welcome back request was made, keepWait is false and this wait ends at once.
		yield return new WaitWhile(() => keepWait);
		keepWait = true;
		DlgOfflineReward.Show(delegate
		{
			keepWait = false;
		});
		yield return new WaitWhile(() => keepWait);
		keepWait = true;
		GameApp.User.ServerData.RequestDailyBonus(delegate(PlayerServerData.QueryDailyBonusResult result)
		{
			// A null result, or no bonus available, clears keepWait without showing a dialog.
			if (result != null && result.CanRecieveBonus)
			{
				DlgDailyBonus.Show(result, delegate
				{
					keepWait = false;
				});
			}
			else
			{
				keepWait = false;
			}
		});
		yield return new WaitWhile(() => keepWait);
		// Set only after every popup has closed; the package offer is tried after that.
		IsEnterComplete = true;
		hudPackage.TryOpenBuyingPackage();
	}


	protected override void OnExitScene()
	{
	}

	private bool isShowDlgMaintenance = false;

	private bool isShowDlgForceUpdate = false;

	private bool CheckIsMaintenance()
	{
		bool isMaintenance = VersionInfo.Instance.IsMaintenance();
		if (isMaintenance)
		{
			// The guard flag keeps the once-per-second poll from opening the dialog again. Time
			// stays frozen until the dialog closes, which stops polling and returns to the Splash
			// scene.
			if (!isShowDlgMaintenance)
			{
				isShowDlgMaintenance = true;
				MaintenanceInfo maintenance = VersionInfo.Instance.Maintenance;
				SendEvent(5808);
				Time.timeScale = 0f;
				DlgMaintenance.Show(maintenance.Began.ToLocalTime(), maintenance.Ended.ToLocalTime(), delegate
				{
					CancelInvoke("UpdateVersionInfo");
					Time.timeScale = 1f;
					isShowDlgMaintenance = false;
					DorroNo.Log.Trace("This application is being maintenance.");
					ChangeScene("Splash", "FadeLoading");
				});
			}
		}
		return isMaintenance;
	}

	private bool CheckNeedForceUpdate()
	{
		bool needUpdate = VersionInfo.Instance.NeedStoreUpdate();
		if (needUpdate)
		{
			// Same guard pattern as maintenance; closing the dialog opens the store page and
			// returns to Splash.
			if (!isShowDlgForceUpdate)
			{
				isShowDlgForceUpdate = true;
				Lw.Trace("강제 업데이트가 필요합니다. {0} -> {1}", UnityEngine.Application.version, VersionInfo.Instance.GetForceUpdateVersion());
				Time.timeScale = 0f;
				DlgMessageBox.Show(Localization.Get("SYS_ERR_IS_NOT_LATEST_VERSION"), MessageBoxType.Ok, delegate
				{
					CancelInvoke("UpdateVersionInfo");
					Time.timeScale = 1f;
					isShowDlgForceUpdate = false;
					LaunchStore();
					ChangeScene("Splash", "FadeLoading");
				}, "OK", "TEXT_NOTICE");
			}
		}
		return needUpdate;
	}

	public void LaunchStore()
	{
		Application.OpenURL("market://details?id=" + AndroidPackageId);
	}

	private void PlayBGM()
	{
		// A mute setting above 0 stops playback and leaves m_playingMusic unchanged, so after
		// unmuting the track restarts because isPlaying is false.
		if (PlayerPrefs.HasKey("MuteBackgroundMusic"))
		{
			int muted = PlayerPrefs.GetInt("MuteBackgroundMusic");
			if (muted > 0)
			{
				m_audio.Stop();
				return;
			}
		}
		string musicName = string.Empty;
		// Priority is event stage, then gas brick, then digging complete, then fever, otherwise
		// in-game music. Each branch starts its clip only when its name differs from
		// m_playingMusic or nothing is playing, so repeated calls keep the current track running.
		if (m_isEventStage)
		{
			musicName = "EventStageMusic";
			if (!(musicName == m_playingMusic) || !m_audio.isPlaying)
			{
				m_playingMusic = musicName;
				PlayMusic(EventStageMusic);
			}
		}
		else
		{
			PlayerStage currentPlayerStage = GameApp.User.GetCurrentPlayerStage();
			if (currentPlayerStage.IsGasBrick)
			{
				musicName = "GasBrickMusic";
				if (!(musicName == m_playingMusic) || !m_audio.isPlaying)
				{
					m_playingMusic = musicName;
					PlayMusic(GasBrickMusic);
				}
			}
			else if (currentPlayerStage.IsDiggingComplete)
			{
				musicName = "ClearStageMusic";
				if (!(musicName == m_playingMusic) || !m_audio.isPlaying)
				{
					m_playingMusic = musicName;
					PlayMusic(ClearStageMusic);
				}
			}
			else if (m_fever)
			{
				musicName = "FeverMusic";
				if (!(musicName == m_playingMusic) || !m_audio.isPlaying)
				{
					m_playingMusic = musicName;
					PlayMusic(FeverMusic);
				}
			}
			else
			{
				musicName = "InGameMusic";
				if (!(musicName == m_playingMusic) || !m_audio.isPlaying)
				{
					m_playingMusic = musicName;
					PlayMusic(InGameMusic);
				}
			}
		}
	}

	private void HandleUseItemVideoSkip(object sender, GameEventArgs e)
	{
		GameNotice.Show(Localization.Get("TEXT_USE_VIDEO_SKIP_TICKET"));
	}

	private void HandleTapHudCargo(object sender, GameEventArgs e)
	{
		MainMenu.Open(2);
	}

	/// <summary>
	/// Opens menu page 5. The category is applied a frame later by finding PageShop by type, and is
	/// skipped if none is found.
	/// </summary>
	private void HandleTapItemShop(object sender, GameEventArgs e)
	{
		MainMenu.Open(5);
		if (e.ContainsKey("Category"))
		{
			PerformNextFrame(delegate
			{
				PageShop pageShop = UnityEngine.Object.FindObjectOfType<PageShop>();
				if (pageShop != null)
				{
					pageShop.SelectCategory(e.GetValue<string>("Category"));
				}
			});
		}
	}

	private void HandleTapMenuOpen(object sender, GameEventArgs e)
	{
		MainMenu.Open(-1);
	}

	private void HandleTapBuyGameMoney(object sender, GameEventArgs e)
	{
		// Blocked during the tutorial with a notice. A dialog result code of 2 opens the shop on
		// the Gold category.
		if (!GameApp.User.IsClearTutorial())
		{
			GameNotice.Show(Localization.Get("ERR_CANT_ADD_GD_ON_TUTORIAL"));
		}
		else
		{
			DlgFreeGoldShop.Show(delegate(EzDialog dlg)
			{
				if (dlg.ResultCode == 2)
				{
					MainMenu.Open(5);
					PerformNextFrame(delegate
					{
						PageShop pageShop = UnityEngine.Object.FindObjectOfType<PageShop>();
						if (pageShop != null)
						{
							pageShop.SelectCategory("Gold");
						}
					});
				}
			});
		}
	}

	private void HandleTapBuyCash(object sender, GameEventArgs e)
	{
		// Same flow as HandleTapBuyGameMoney, selecting the Cookie category.
		if (!GameApp.User.IsClearTutorial())
		{
			GameNotice.Show(Localization.Get("ERR_CANT_ADD_CK_ON_TUTORIAL"));
		}
		else
		{
			DlgFreeCashShop.Show(delegate(EzDialog dlg)
			{
				if (dlg.ResultCode == 2)
				{
					MainMenu.Open(5);
					PerformNextFrame(delegate
					{
						PageShop pageShop = UnityEngine.Object.FindObjectOfType<PageShop>();
						if (pageShop != null)
						{
							pageShop.SelectCategory("Cookie");
						}
					});
				}
			});
		}
	}

	private void HandleFeverBegan(object sender, GameEventArgs e)
	{
		// Each flag or stage change runs PlayBGM again so the track matches the new state.
		m_fever = true;
		PlayBGM();
	}

	private void HandleFeverEnded(object sender, GameEventArgs e)
	{
		m_fever = false;
		PlayBGM();
	}

	private void HandleTapRetry(object sender, GameEventArgs e)
	{
		PlayBGM();
	}

	private void HandleBrickChanged(object sender, GameEventArgs e)
	{
		PlayBGM();
	}

	private void HandleMuteBGMUpdated(object sender, GameEventArgs e)
	{
		PlayBGM();
	}

	private void HandleEnterEventStage(object sender, GameEventArgs e)
	{
		m_isEventStage = true;
		PlayBGM();
	}

	private void HandleExitEventStage(object sender, GameEventArgs e)
	{
		m_isEventStage = false;
		PlayBGM();
	}
}
