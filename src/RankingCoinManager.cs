/*
 * Shows at most one ranking coin at a time and reports it to the RankingManager when it is mined.
 * DetermineSpawnRankingCoin fetches the next item, BrickChanged spawns its coin on a diggable
 * brick of the item's stage, and hits are forwarded to the coin until it raises RankingCoinMined.
 * On a matching ID the manager plays the popup and fly-off effect, sends the item to the
 * RankingManager and drops both coin and item. Brick changes remove the shown coin but keep the
 * item, stage changes drop both, and entering an event stage detaches these handlers until it
 * ends.
 */
using UnityEngine;
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DG.Tweening;
using DorroNo;
using DataModel;

public class RankingCoinManager : XBehaviour
{
    public GameObject rankingCoinPrefab;
    public SpawnDealer spawnDealer;
    public UIWidget widgetSelf;

    /// <summary>
    /// Found once in OnInit; it supplies the next item and receives mined items.
    /// </summary>
    private RankingManager m_rankingManager;
    /// <summary>
    /// m_spawned is the shown coin and m_item the ranking entry it stands for; the item can exist
    /// without a coin between a brick change and the next spawn.
    /// </summary>
    private RankingCoin m_spawned;
    private RankingItem m_item;

    private void SubscribeNormalEvents()
    {   
        AddEventListener((int)GameEvents.DetermineSpawnRankingCoin,      HandleDetermineSpawnRankingCoin);
        AddEventListener((int)GameEvents.RankingCoinMined,          HandleRankingCoinMined);
        AddEventListener((int)GameEvents.StageChanging,             HandleStageChanging);
        AddEventListener((int)GameEvents.BrickChanging,             HandleBrickChanging);
        AddEventListener((int)GameEvents.BrickChanged,              HandleBrickChanged);
    }

    private void UnsubscribeNormalEvents()
    {
        RemoveEventListener((int)GameEvents.DetermineSpawnRankingCoin);
        RemoveEventListener((int)GameEvents.RankingCoinMined);
        RemoveEventListener((int)GameEvents.StageChanging);
        RemoveEventListener((int)GameEvents.BrickChanging);
        RemoveEventListener((int)GameEvents.BrickChanged);
    }

    protected override void OnInit()
    {
        SubscribeNormalEvents();

        AddEventListener((int)GameEvents.EnterEventStage, HandleEnterEventStage);
        AddEventListener((int)GameEvents.ExitEventStage, HandleExitEventStage);

        m_rankingManager = FindObjectOfType<RankingManager>();
    }

    protected override void OnRelease()
    {
        if (m_spawned != null)
        {
            Destroy(m_spawned.gameObject);
            m_spawned = null;
        }

        if (m_item != null)
        {
            m_item = null;
        }
    }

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

    protected void Start()
    {

    }

    public Vector3 GetCoinPos()
    {
        if (m_spawned != null)
            return m_spawned.transform.localPosition;
        return Vector3.zero;
    }

    public bool IsSpawned()
    {
        return m_spawned != null;
    }

    /// <summary>
    /// Hits are ignored while no coin is shown.
    /// </summary>
    public void HitCoin(CoinHitParam param)
    {
        if (m_spawned == null)
        {
            return;
        }
        m_spawned.HitCoin(param);
    }

    public void MiningRankingCoin(bool forceUpdate = false)
    {
        if (m_spawned != null && m_item != null)
        {
            // The effects run before m_item is cleared because CreateCoinFx reads the item's coin
            // type to pick its icon.
            CreateCoinPlus(m_spawned.transform.localPosition);
            CreateCoinFx(m_spawned.transform.localPosition);

            m_rankingManager.SetPriorityRequestOnce(true);
            m_rankingManager.UpdateRankingItem(m_item);

            Destroy(m_spawned.gameObject);
            m_spawned = null;
            m_item = null;
        }
        else
        {
            Lw.Debug("스폰되어 있는 코인이 없습니다.");
        }
    }

    /// <summary>
    /// Draws spawn points until one sits on no ore stored on the current brick, using Unity's
    /// Vector3 equality, which treats nearly equal vectors as equal; on a brick without stored ores
    /// the first draw is used.
    /// </summary>
    private Vector3 PeakPosition()
    {
        PlayerStage ps = GameApp.User.FindPlayerStage(GameApp.User.CurrentStageTID);
        PlayerOreBrick playerOreBrick = ps.CurrentBrick as PlayerOreBrick;

        Vector3 position = spawnDealer.GetPosition();
        if (playerOreBrick != null && playerOreBrick.IsOreSpawned()) 
        {
            bool exist = true;
            while (exist)
            {
                exist = false;
                var spawnedList = playerOreBrick.SpawnedOres;
                for (int i = 0; i < spawnedList.Count; ++i)
                {
                    var spawned = spawnedList[i];
                    if (spawned.Position == position)
                    {
                        exist = true;
                        break;
                    }
                }

                if (exist)
                {
                    position = spawnDealer.GetPosition();
                }
            }
        }

        return position;
    }

    private void SpawnRankingCoin()
    {
        if (m_spawned != null)
            return;

        // The item's stage becomes a stage TID through the same fixed offset that RankingCoin
        // uses, and the coin appears only on that stage.
        int stageTID = 400000 + m_item.Stage;
        if(stageTID == GameApp.User.CurrentStageTID)
        {
            GameObject spawned = Instantiate(rankingCoinPrefab, transform) as GameObject;
            Vector3 v = PeakPosition();
            spawned.transform.localPosition = v;
            m_spawned = spawned.GetComponent<RankingCoin>();
            m_spawned.SetDataSource(m_item);
        }
    }

    private void CreateCoinPlus(Vector3 pos)
    {
        GameObject go = ResourceManager.Instantiate("Ore_Plus", transform);
        if (go == null)
        {
            return;
        }

        go.transform.localPosition = pos;

        OreCountGathered ui = go.GetComponent<OreCountGathered>();
        if (ui == null)
        {
            return;
        }

        // Reuses the ore count popup to show a count of 1, recoloured from the hex string.
        ui.SetDataSource(1);

        ui.SetColor(UIColors.hexToColor("FFEF11FF"));
    }

    private void CreateCoinFx(Vector3 pos)
    {
        GameObject jumpFx = ResourceManager.Instantiate("Mined-Coin", transform);
        UI2DSprite m_icon = jumpFx.GetComponent<UI2DSprite>();

        int tid = TypeID.MakeRankingCoinTID(m_item.CoinType);
        RankingCoinData data = FindData<RankingCoinData>(tid);
        if (data != null)
        {
            m_icon.sprite2D = ResourceManager.LoadSprite(data.Icon);

            jumpFx.transform.localPosition = pos;
            // The int Range excludes 80, so the icon jumps 60 to 79 units left or right, in two
            // hops of height 45 over 3 seconds, fading in 0.6 seconds and destroyed when the jump
            // ends.
            int dist = UnityEngine.Random.Range(60, 80);
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                dist *= -1;
            }

            m_icon.FadeOut(0.6f);
            jumpFx.transform.DOLocalJump(new Vector3(pos.x + dist, pos.y), 45, 2, 3.0f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                Destroy(jumpFx);
            });
        }
    }

    private void HandleDetermineSpawnRankingCoin(object sender, GameEventArgs e)
    {
        // Any earlier item is replaced even if its coin is still shown; if the IDs differ, that
        // coin's later RankingCoinMined fails the ID check below.
        if (m_item != null)
        {
            m_item = null;
        }
        m_item = m_rankingManager.GetNextRankingItem();
    }

    private void HandleRankingCoinMined(object sender, GameEventArgs e)
    {
        int coinID = e.GetValue<int>("CoinID");
        // A matching ID mines the coin through MiningRankingCoin; any other ID removes the shown
        // coin and item without reporting them.
        if (m_item.Id == coinID)
        {
            MiningRankingCoin();
        }
        else
        {
            Destroy(m_spawned.gameObject);
            m_spawned = null;
            m_item = null;
        }
    }

    private void HandleStageChanging(object sender, GameEventArgs e)
    {
        if (m_spawned != null)
        {
            Destroy(m_spawned.gameObject);
            m_spawned = null;
        }
        if (m_item != null)
        {
            m_item = null;
        }
    }

    /// <summary>
    /// Only the coin object goes; m_item stays, so HandleBrickChanged can spawn it again on the
    /// next brick.
    /// </summary>
    private void HandleBrickChanging(object sender, GameEventArgs e)
    {
        if (m_spawned != null)
        {
            Destroy(m_spawned.gameObject);
            m_spawned = null;
        }
    }

    private void HandleBrickChanged(object sender, GameEventArgs e)
    {
        if (m_item != null)
        {
            PlayerStage stage = GameApp.User.GetCurrentPlayerStage();
            if (stage == null)
                return;
            // Gas, obstacle and finished-digging bricks discard the pending item instead of
            // spawning its coin.
            if (stage.IsGasBrick || stage.IsObstacleBrick || stage.IsDiggingComplete)
            {
                m_item = null;
                return;
            }

            SpawnRankingCoin();
        }
    }
}
