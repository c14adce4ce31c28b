/*
 * Keeps at most one treasure box on screen for the current brick. Event 4518 stores a box ID on
 * the brick, and SpawnTreasureBox builds that box at Start and after each brick change. A new box
 * goes at a spawn point no ore occupies and receives its box data. Brick and stage changes destroy
 * the shown box. Tapping it marks the brick's box as opened and shows the reward popup. Entering
 * an event stage fades the widget out and removes these listeners until exit restores them.
 */
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

using DataModel;

public class TreasureBoxSpawnManager : XBehaviour
{
	#region EditorOnly

	public SpawnDealer spawnDealer;

	public GameObject TreasureBoxPrefab;

	public UIWidget widgetSelf;

	#endregion EditorOnly

	#region Attributes

	/// <summary>
	/// The one live box. Null means none is shown, and SpawnTreasureBox does nothing while it is
	/// set.
	/// </summary>
	GameObject m_spawned;

	#endregion Attributes

	public Vector3 GetPosition()
	{
		if (m_spawned != null)
		{
			return m_spawned.transform.position;
		}

		return Vector3.zero;
	}

	protected override void OnInit()
	{}

	protected override void OnRelease()
	{
		if (m_spawned != null)
		{
			GameObject.Destroy(m_spawned);
			m_spawned = null;
		}
	}

	protected void Start()
	{
		SubscribeNormalEvents();
		AddEventListener(1010, HandleEnterEventStage);
		AddEventListener(1011, HandleExitEventStage);

		SpawnTreasureBox();
	}

	void SubscribeNormalEvents()
	{
		AddEventListener(4518, HandleDetermineSpawnTreasureBox);
		AddEventListener(2002, HandleTapTreasureBox);
		AddEventListener(3001, HandleStageChanging);
		AddEventListener(1002, HandleBrickChanging);
		AddEventListener(1003, HandleBrickChanged);
	}

	void UnsubscribeNormalEvents()
	{
		RemoveEventListener(4518);
		RemoveEventListener(2002);
		RemoveEventListener(3001);
		RemoveEventListener(1002);
		RemoveEventListener(1003);
	}

	void HandleEnterEventStage(object sender, GameEventArgs e)
	{
		widgetSelf.FadeOut(0.5f);
		// The enter and exit listeners stay registered the whole time, so the normal set can be
		// removed and added again on every event stage.
		UnsubscribeNormalEvents();
	}

	void HandleExitEventStage(object sender, GameEventArgs e)
	{
		widgetSelf.FadeIn(0.5f);
		SubscribeNormalEvents();
	}

	void HandleBrickChanged(object sender, GameEventArgs e)
	{
		PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();
		if (playerStage == null)
		{
			return;
		}

		if (playerStage.CurrentBrick.SpawnedTreasureBoxID == 0)
		{
			return;
		}

		// On gas or obstacle bricks, or once digging is complete, the stored box ID is cleared
		// instead of spawning.
		if (playerStage.IsGasBrick || playerStage.IsObstacleBrick || playerStage.IsDiggingComplete)
		{
			playerStage.CurrentBrick.SpawnedTreasureBoxID = 0;
			return;
		}

		SpawnTreasureBox();
	}

	void HandleBrickChanging(object sender, GameEventArgs e)
	{
		if (m_spawned != null)
		{
			Destroy(m_spawned);
			m_spawned = null;
		}
	}

	void HandleDetermineSpawnTreasureBox(object sender, GameEventArgs e)
	{
		if (GameApp.User.GetCurrentPlayerStage().IsDiggingComplete)
		{
			return;
		}

		PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();
		if (playerStage != null)
		{
			// Only records which box this brick should get. The box appears when SpawnTreasureBox
			// next runs, after a brick change.
			playerStage.CurrentBrick.SpawnedTreasureBoxID = (int)e["BoxTID"];
		}
	}

	void HandleStageChanging(object sender, GameEventArgs e)
	{
		if (m_spawned != null)
		{
			Destroy(m_spawned);
			m_spawned = null;
		}

		PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();
		if (playerStage == null)
		{
			return;
		}

		playerStage.CurrentBrick.SpawnedTreasureBoxID = 0;
	}

	void HandleTapTreasureBox(object sender, GameEventArgs e)
	{
		TreasureBox sourceBox = sender as TreasureBox;
		if (m_spawned == null)
		{
			// With no box tracked, the tapped box is destroyed without giving a reward.
			if (sourceBox != null)
			{
				Destroy(sourceBox.gameObject);
			}

			return;
		}

		TreasureBoxType type = (TreasureBoxType)e["Type"];

		PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();
		playerStage.CurrentBrick.IsOpenedTreasureBox = true;

		DropBoxItem item = sourceBox.GetItem();
		Log.Trace("TreasureBox Item : {0}:{1},{2}:{3}", 
			item.Probability, item.ItemID, 
			item.CountMin, item.CountMax);

		// Random.Range with ints excludes its maximum, so +1 lets CountMax be drawn. For example,
		// min 2 and max 4 gives 2, 3 or 4.
		int count = UnityEngine.Random.Range(item.CountMin, item.CountMax + 1);
		if (SROptions.kTreasureboxRewardIsRelics)
		{
			TestRelicTreasureBoxReward();
		}
		else
		{
			TreasureBoxRewardPopup.Show(type, item.ItemID, count, (popup) =>
			{
				// The item is added from the popup's callback, not at tap time.
				GameApp.User.AddItem(item.ItemID, count);
			});
		}

		// The tapped box is destroyed after 0.25 s, but m_spawned is cleared now, so the next
		// spawn is not blocked.
		Destroy(sourceBox.gameObject, 0.25f);
		m_spawned = null;
	}

	Vector3 PeakPosition()
	{
		PlayerStage playerStage = GameApp.User.FindPlayerStage(GameApp.User.CurrentStageTID);
		PlayerOreBrick brick = playerStage.CurrentBrick as PlayerOreBrick;
		Vector3 position = spawnDealer.GetPosition();
		if (brick != null && brick.IsOreSpawned())
		{
			bool checkDuplicated = true;
			// Draws spawn positions again until one equals no spawned ore's position exactly.
			while (checkDuplicated)
			{
				checkDuplicated = false;

				var spans = brick.SpawnedOres;
				for (int i = 0; i < spans.Count; ++i)
				{
					PlayerOreBrick.SpawnOreData span = spans[i];
					if (span.Position == position)
					{
						checkDuplicated = true;
						break;
					}
				}

				if (checkDuplicated)
				{
					position = spawnDealer.GetPosition();
				}
			}
		}

		return position;
	}

	void SpawnTreasureBox()
	{
		if ( m_spawned != null)
		{
			return;
		}

        PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();    
        int treasureBoxID = playerStage.CurrentBrick.SpawnedTreasureBoxID;
        bool isOpenedTB = playerStage.CurrentBrick.IsOpenedTreasureBox;
        if (treasureBoxID == 0 || isOpenedTB)
        {
            return;
        }

        TreasureBoxData data = FindData<TreasureBoxData>(treasureBoxID);
        if ( data == null)
        {
            return;
        }

        // Parented to this transform, so the localPosition set below is relative to the manager.
        m_spawned = Instantiate(TreasureBoxPrefab, transform);

		Vector3 position = PeakPosition();
		m_spawned.transform.localPosition = position;

        TreasureBox view = m_spawned.GetComponent<TreasureBox>();
        view.SetDataSource(data);
	}

	void TestRelicTreasureBoxReward()
	{
		// Worked example: stage ID 1005 gives chapter 5, group 30 and base 1010030. The loop picks
		// the first existing, unowned relic among 1010031 to 1010039. If none is found, the ID
		// stays 1010030, and if no relic has that ID it falls back to 1010031.
		int currentChapter = GameApp.User.CurrentStageTID % 100;
		int targetGroup = (currentChapter - 2) * 10;
		int itemID = 1010000 + targetGroup;
		for (int i = 1; i < 10; ++i)
		{
			PlayerRelic player = GameApp.User.FindPlayerRelic(itemID + i);
			if (player == null)
			{
				continue;
			}

			if (!player.IsOwned)
			{
				itemID += i;
				break;
			}
		}

		if (GameApp.User.FindPlayerRelic(itemID) == null)
		{
			itemID = 1010001 + targetGroup;
		}

		TreasureBoxRewardPopup.Show(TreasureBoxType.Silver, itemID, 1, (popup) =>
		{
			GameApp.User.AddItem( itemID, 1 );
		});
	}
}
