/*
 * Builds the ore objects and their shadows for the player's current brick and keeps them in step
 * with game events. UpdateStageData is the single entry point: it clears what is shown, skips
 * bricks that carry no ore, and then either redraws the ores already stored on the brick or draws
 * new ones, stores them on the brick and shows them. Stage and brick events run it again, while
 * OreMined removes only the one matching ore object. Entering an event stage fades the widget and
 * detaches these handlers until the event stage is left.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using DorroNo;
using DataModel;

public class OreSpawnManager : XBehaviour
{
    public GameObject       OrePrefab;
    public GameObject       OreShadowPrefab;
    public SpawnDealer      spawnDealer;
    public UIWidget         widgetSelf;

    /// <summary>
    /// Ore objects now shown, matched by OreSID when one is mined; shadows live in their own list
    /// and are removed only by a full clear, not by mining.
    /// </summary>
    private List<SpawnedOre> m_spawnedList = new List<SpawnedOre>();
    private List<SpawnedOreShadow> m_shadowList = new List<SpawnedOreShadow>();

    protected override void OnInit()
    {
        // Builds the ores for whatever stage is current at init time; the event listeners are
        // added later, in Start.
        UpdateStageData(GameApp.User.CurrentStageTID);
    }

    private void SubscribeNormalEvents()
    {
        AddEventListener((int)GameEvents.OreMined,      HandleOreMinded);
        AddEventListener((int)GameEvents.StageChanging, HandleStageChanging);
        AddEventListener((int)GameEvents.StageChanged,  HandleStageChanged);
        AddEventListener((int)GameEvents.BrickChanging, HandleBrickChanging);
        AddEventListener((int)GameEvents.BrickChanged,  HandleBrickChanged);
    }

    private void UnsubscribeNormalEvents()
    {
        RemoveEventListener((int)GameEvents.OreMined);
        RemoveEventListener((int)GameEvents.StageChanging);
        RemoveEventListener((int)GameEvents.StageChanged);
        RemoveEventListener((int)GameEvents.BrickChanging);
        RemoveEventListener((int)GameEvents.BrickChanged);
    }

    protected void Start()
    {
        SubscribeNormalEvents();

        AddEventListener((int)GameEvents.EnterEventStage, HandleEnterEventStage);
        AddEventListener((int)GameEvents.ExitEventStage, HandleExitEventStage);
    }

    /// <summary>
    /// Detaches the ore, stage and brick handlers so nothing is rebuilt during the event stage; the
    /// enter and exit listeners stay attached so the exit handler can add the others back.
    /// </summary>
    private void HandleEnterEventStage(object sender, GameEventArgs e)
    {
        widgetSelf.FadeOut(0.5f);
        UnsubscribeNormalEvents();
    }

    private void HandleExitEventStage(object sender, GameEventArgs e)
    {
        widgetSelf.FadeIn(0.5f);
        SubscribeNormalEvents();
    }

    private void UpdateStageData(int stageTID)
    {
        // Clearing comes first so a rebuild never leaves objects from the previous brick,
        // including when one of the early returns below is taken.
        ClearSpawnedOres();

        PlayerStage ps = GameApp.User.FindPlayerStage(stageTID);
        StageData stageData = FindData<StageData>(stageTID);
        BrickData brickData = stageData.GetBrickInfo(ps.CurrentBrick.Index);

        Lw.CategoryName = string.Format("{0}, Stage: {1}", GetType().Name, Localization.Get(stageData.NameKey));

        // Shop and boss bricks, finished stages, gas bricks and obstacle bricks carry no ore, so
        // the screen stays empty for them.
        if(brickData.BrickType == (int)BrickTypeKind.Shop ||
            brickData.BrickType == (int)BrickTypeKind.Boss)
        {
            return;
        }

        if(ps.IsDiggingComplete)
            return;

        if (ps.IsGasBrick)
            return;

        if (ps.IsObstacleBrick)
            return;

        PlayerOreBrick playerOreBrick = ps.CurrentBrick as PlayerOreBrick;
        // Stored ores are reused, so coming back to a brick shows the same layout; shadows are
        // drawn for every stored ore, but ore objects only for the subset GetVisibleOres returns.
        if(playerOreBrick.IsOreSpawned())
        {
            Lw.Debug("저장된 광석 사용.");
            // 저장된 광석 사용.
            {
                for(int i=0; i<playerOreBrick.SpawnedOres.Count; ++i)
                {
                    PlayerOreBrick.SpawnOreData ore = playerOreBrick.SpawnedOres[i];

                    // 그림자
                    CreateOreShadow(ore);
                }
            }
            PlayerOreBrick.SpawnOreData[] visibleOres = playerOreBrick.GetVisibleOres();
            foreach(var ore in visibleOres)
            {
                CreateSpawnedOre(ore);
            }
        }
        else
        {
            // 광석을 스폰.

            int spawn_ore_count = GetOreSpawnCountFromUnit();
            Lw.Debug("새로운 광석 스폰 - {0}개.", spawn_ore_count);

            // The loop runs over what LotteryOres returns, so its length, not spawn_ore_count,
            // sets how many ores appear.
            OreData[] OreDatas = brickData.LotteryOres(spawn_ore_count);
            for(int i=0; i<OreDatas.Length; ++i)
            {
                Vector3 v            = spawnDealer.GetPosition();
                Lw.Debug("{1}번째 광석 Pos : {0}", v, i + 1);
                // Random.Range with int bounds excludes the upper bound, so this yields 0 or 1 and
                // each ore has an even chance to be flipped.
                bool    Flip         = (Random.Range(0, 2) == 0 ? true : false);   // 뒤집기.
                float   Rotation    = 0f;                                       // 각도.

                // Half the ores tilt slightly, within 10 degrees either way, and half widely,
                // within 45; the float Range includes both ends.
                if (Random.Range(0, 2) == 0)
                {
                    Rotation = Random.Range(-10f, 10f);
                }
                else
                {
                    Rotation = Random.Range(-45f, 45f);
                }

                // The ore is stored on the brick first, and the returned record feeds both the
                // shadow and the ore object, so what is drawn matches what is saved.
                var ore = playerOreBrick.AddNewSpawnedOre(OreDatas[i], v, Flip, Rotation);

                CreateOreShadow(ore);
                CreateSpawnedOre(ore);
            }
        }
    }

    private void HandleOreMinded(object sender, GameEventArgs e)
    {
        // Scans backwards and stops at the first ore with this OreSID, destroying it and dropping
        // it from the list; an unknown SID changes nothing.
        SID oreSID = e.GetValue<SID>("OreSID");

        for(int i=m_spawnedList.Count-1; i>=0; --i)
        {
            if(m_spawnedList[i].OreSID == oreSID)
            {
                Destroy(m_spawnedList[i].gameObject);
                m_spawnedList.RemoveAt(i);
                break;
            }
        }
    }

    private void HandleStageChanging(object sender, GameEventArgs e)
    {
        ClearSpawnedOres();
    }

    private void HandleStageChanged(object sender, GameEventArgs e)
    {
        int stageTID = e.GetValue<int>("StageTID");

        UpdateStageData(stageTID);
    }

    /// <summary>
    /// Shadows fade ahead of the brick switch; HandleBrickChanged then clears and rebuilds
    /// everything through UpdateStageData.
    /// </summary>
    private void HandleBrickChanging(object sender, GameEventArgs e)
    {
        for(int i=0; i<m_shadowList.Count; ++i)
        {
            m_shadowList[i].FadeOut();
        }
    }

    private void HandleBrickChanged(object sender, GameEventArgs e)
    {
        UpdateStageData(GameApp.User.CurrentStageTID);
    }

    private void CreateSpawnedOre(PlayerOreBrick.SpawnOreData oreData)
    {
        // Parented to this object so localPosition shares the space of the stored ore position.
        GameObject spawned = Instantiate(OrePrefab, transform) as GameObject;
        spawned.transform.localPosition = oreData.Position;

        SpawnedOre so = spawned.GetComponent<SpawnedOre>();
        // The callback hands the gathered count to CreateOrePlus, which shows the count popup at
        // this ore's stored position.
        so.SetDataSource(oreData, (int count) =>
        {
            CreateOrePlus(count, oreData.Position);
        });
        m_spawnedList.Add(so);

        spawned.SetActive(true);
    }

    private void CreateOreShadow(PlayerOreBrick.SpawnOreData oreData)
    {
        GameObject spawned = Instantiate(OreShadowPrefab, transform) as GameObject;

        SpawnedOreShadow so = spawned.GetComponent<SpawnedOreShadow>();
        so.SetDataSource(oreData);
        m_shadowList.Add(so);

        spawned.SetActive(true);
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the lists are emptied right away to
    /// keep later code from reaching the old entries.
    /// </summary>
    private void ClearSpawnedOres()
    {
        for(int i=0; i<m_shadowList.Count; ++i)
        {
            Destroy(m_shadowList[i].gameObject);
        }
        for(int i=0; i<m_spawnedList.Count; ++i)
        {
            Destroy(m_spawnedList[i].gameObject);
        }
        m_spawnedList.Clear();
        m_shadowList.Clear();
    }

    private void CreateOrePlus(int count, Vector3 pos)
    {
        // The popup is optional: a missing resource or a missing OreCountGathered component just
        // skips it.
        GameObject go = ResourceManager.Instantiate("Ore_Plus", transform);
        if(go == null)
        {
            return;
        }

        go.transform.localPosition = pos;

        OreCountGathered ui = go.GetComponent<OreCountGathered>();
        if(ui == null)
        {
            return;
        }

        ui.SetDataSource(count);
    }

    private int GetOreSpawnCountFromUnit()
    {
        // Falls back to 3 ores when no HeroData exists for the hero's level.
        int ret = 3;

        // 디그 유닛에서 가져옴.
        int levelTID = GameApp.User.Hero.LevelTID;
        HeroData heroData = FindData<HeroData>(levelTID);
        if (heroData != null)
        {
            // The +1 makes the max inclusive for the int Range: with MinFindingOre 2 and
            // MaxFindingOre 4 this gives 2, 3 or 4, and an owned active pet with a bonus of 1
            // raises that to 3 to 5.
            ret = Random.Range(heroData.MinFindingOre, heroData.MaxFindingOre + 1);
        }

        // 펫에서 가져옴.
        PlayerPet selectedPet = GameApp.User.GetActivePlayerPet();
        if(selectedPet != null && selectedPet.IsOwned)
        {
            int petBonus = selectedPet.GetAbilityKindParamsIfExist(PetAbilityKind.ORE_FINDED_BONUS);
            ret += petBonus;
        }

        return ret;
    }
}
