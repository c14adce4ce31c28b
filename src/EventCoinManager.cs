/*
 * Runs the coin field of an event stage. Entering the stage resets the field, reads the stage TID
 * from the EVENT_MAP define, takes that stage's drop box, spawns 6 or 7 coins and focuses the
 * first. Outside hits go to the focused coin. Each mined event adds the coin to the m_result
 * tally, plays effects, destroys the coin and focuses the next one; when no coins remain, it
 * advances the brick index. Brick change events clear and respawn the field. The tally, which UFO
 * rewards also feed, persists until FieldReset and is read through GetPlayResultItems.
 */
using DataModel;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using DorroNo;

public class EventCoinManager : XBehaviour
{
    public GameObject coinPrefab;
    public SpawnDealer spawnDealer;
    public UIWidget widgetSelf;

    private EventMapPlayInfo                m_playInfo = null;
    /// <summary>
    /// Set on entering an event stage. SpawnCoins draws every coin from it, so it must be assigned
    /// before any spawn.
    /// </summary>
    private DropBoxItems                    m_dropbox = null;
    private List<EventCoin>                 m_spawnCoins = new List<EventCoin>();
    /// <summary>
    /// The one coin that receives hits. It is set to the first entry of m_spawnCoins after a spawn
    /// or a mining step.
    /// </summary>
    private EventCoin                       m_hitTarget = null;
    /// <summary>
    /// Maps coin TID to count. Mining, MiningAll and UFO rewards all add to it, and only FieldReset
    /// clears it.
    /// </summary>
    private Dictionary<int, int>            m_result = new Dictionary<int, int>();

    public EventMapPlayInfo PlayInfo
    {
        get
        {
            return m_playInfo;
        }
        set
        {
            m_playInfo = value;
            Lw.Debug("PlayInfo Updated.");
        }
    }

    /// <summary>
    /// Means that a focused target exists, not merely that the list is non-empty.
    /// </summary>
    public bool IsSpawned()
    {
        return m_hitTarget != null;
    }

    public Vector3 GetCoinPos()
    {
        if(m_hitTarget != null)
        {
            return m_hitTarget.transform.localPosition;
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Hits that arrive while no coin is focused are dropped without effect.
    /// </summary>
    public void HitCoin(CoinHitParam param)
    {
        if(m_hitTarget == null)
        {
            return;
        }

        m_hitTarget.HitCoin(param);
    }

    protected override void OnInit()
    {
        AddEventListener(EventConst.EnterEventStage, HandleEnterEventStage);
        AddEventListener(EventConst.ExitEventStage, HandleExitEventStage);
        AddEventListener(EventConst.EventUFORewardsRequested, HandleEventUFOReward);
    }

    protected override void OnRelease()
    {
        FieldReset();
    }

    /// <summary>
    /// Called on enter, exit and release, so each event stage starts with no coins, an empty tally
    /// and no target.
    /// </summary>
    private void FieldReset()
    {
        DestroyCoins();
        m_result.Clear();
        m_dropbox = null;
        m_hitTarget = null;
    }

    public EventMapResultItem[] GetPlayResultItems()
    {
        List<EventMapResultItem> items = new List<EventMapResultItem>();
        foreach (KeyValuePair<int, int> pair in m_result)
        {
            items.Add(new EventMapResultItem(pair.Key, pair.Value));
        }

        return items.ToArray();
    }

    /// <summary>
    /// Mines every remaining coin at once. Each coin adds one to its TID's tally and plays its
    /// effect. The method then ends with the same brick advance that mining the last coin one by
    /// one triggers.
    /// </summary>
    public void MiningAll()
    {
        for (int i = m_spawnCoins.Count - 1; i >= 0; i--)
        {
            EventCoin ec = m_spawnCoins[i];
            AddCoinResultCount(ec.Tid, 1);
            CreateMiningFx(ec);
            Destroy(ec.gameObject);
        }
        m_spawnCoins.Clear();
        GameApp.User.CurrentEventStage.SetNextBrickIndex();
    }

    private void SpawnCoins()
    {
        // 스폰 위치 셔플.
        spawnDealer.Shuffle();

        // 스폰 수 결정, 6 ~ 7개.
        int spawnCount = UnityEngine.Random.Range(6, 8);
        for (int i = 0; i < spawnCount; i++)
        {
            // A null pick is logged and skipped, so fewer coins than spawnCount may appear.
            DropBoxItem dropboxItem = m_dropbox.RandomPick();
            if (dropboxItem != null)
            {
                // Instantiate
                GameObject go = Instantiate(coinPrefab, transform);

                // Position 설정.
                Vector3 pos = spawnDealer.GetPosition();

                // 회전값 계산.
                int randft = UnityEngine.Random.Range(0, 2);
                float rot = 0;
                // randft is 0 or 1, so about half the coins tilt within ±10 degrees and the rest
                // within ±45 degrees.
                if(randft == 0)
                {
                    rot = UnityEngine.Random.Range(-10f, 10f);
                }
                else
                {
                    rot = UnityEngine.Random.Range(-45f, 45f);
                }

                // The position is placed before SetDataSource, so the coin records this spot as
                // its shake rest position.
                go.transform.localPosition = pos;
                go.transform.Rotate(0, 0, rot);

                // 데이터 적용.
                EventCoin ec = go.GetComponent<EventCoin>();
                ec.SetDataSource(dropboxItem.ItemID);

                m_spawnCoins.Add(ec);
            }
            else
            {
                Log.Error("Dropbox item not found. {0}", i);
            }
        }

        // Only the first spawned coin gets focus; the others wait in list order and are focused
        // one at a time as coins are mined.
        if (m_spawnCoins.Count > 0)
        {
            m_hitTarget = null;
            m_hitTarget = m_spawnCoins[0];
            m_hitTarget.SetFocus();
        }
    }

    private void DestroyCoins()
    {
        // 채굴할 수 있는 Coin 객체들을 파괴한다.
        for (int i = m_spawnCoins.Count - 1; i >= 0; i--)
        {
            EventCoin ec = m_spawnCoins[i];
            Destroy(ec.gameObject);
        }
        m_spawnCoins.Clear();
    }

    /// <summary>
    /// Removes only the first match, scanning from the end; Guids from Guid.NewGuid make duplicates
    /// practically impossible.
    /// </summary>
    private void DestroyEventCoin(Guid uid)
    {
        for (int i = m_spawnCoins.Count - 1; i >= 0; i--)
        {
            EventCoin coin = m_spawnCoins[i];        
            if(coin.Uid == uid)
            {
                Destroy(coin.gameObject);
                m_spawnCoins.RemoveAt(i);
                break;
            }
        }
    }

    private EventCoin FindEventCoin(Guid uid)
    {
        for(int i=0; i<m_spawnCoins.Count; i++)
        {
            EventCoin coin = m_spawnCoins[i];
            if(coin.Uid == uid)
            {
                return coin;
            }
        }

        return null;
    }

    /// <summary>
    /// The listeners for mined and brick events are added only when the stage row is found, and
    /// HandleExitEventStage removes them.
    /// </summary>
    private void HandleEnterEventStage(object sender, GameEventArgs e)
    {
        FieldReset();

        // 이벤트 맵 데이터 검색
        ContentDefine define = GameApp.GetDefine("EVENT_MAP");
        int stageTID = (int)define.Value;
        StageData stage = FindData<StageData>(stageTID);
        if (stage != null)
        {
            widgetSelf.alpha = 0;
            widgetSelf.FadeIn(0.5f);

            m_dropbox = stage.RankItem;

            SpawnCoins();

            // 리스너 등록.
            AddEventListener(EventConst.EventCoinMinedId, HandleEventCoinMined);
            AddEventListener(EventConst.BrickChanging, HandleBrickChanging);
            AddEventListener(EventConst.BrickChanged, HandleBrickChanged);
        }
    }

    private void HandleExitEventStage(object sender, GameEventArgs e)
    {
        // Finishes every tween tagged with this instance ID in CreateMiningFx. This runs their
        // OnComplete, which destroys the jump effects before the field is reset.
        DOTween.Complete(GetInstanceID());
        FieldReset();

        // 리스너 제거.
        RemoveEventListener(EventConst.EventCoinMinedId);
        RemoveEventListener(EventConst.BrickChanging);
        RemoveEventListener(EventConst.BrickChanged);
    }

    private void CreateMiningFx(EventCoin coin)
    {
        // 채굴한 코인 위치에 지급한 게임 머니 카운팅 출력.
        Vector3 pos = coin.transform.localPosition;
        
        // A floating label for the single coin gained. OreCountGathered destroys it when its tween
        // ends.
        GameObject go = ResourceManager.Instantiate("Ore_Plus", transform);
        go.transform.localPosition = pos;

        OreCountGathered ogCounted = go.GetComponent<OreCountGathered>();
        ogCounted.SetDataSource(1);
        ogCounted.SetColor(UIColors.hexToColor("FFEF11FF"));

        // 채굴한 코인 위치에서 튀어나가는 연출
        GameObject jumpFx = ResourceManager.Instantiate("Mined-Coin", transform);
        UI2DSprite icon = jumpFx.GetComponent<UI2DSprite>();
        
        RankingCoinData rankingCoinData = FindData<RankingCoinData>(coin.Tid);
        if(rankingCoinData != null)
        {
            icon.sprite2D = ResourceManager.LoadSprite(rankingCoinData.Icon);
            jumpFx.transform.localPosition = pos;
            
            // The int range gives an offset of 60 to 79, and its sign is flipped half the time.
            // For example, 70 sends the coin to x+70 or x−70.
            int randOffset = UnityEngine.Random.Range(60, 80);
            int randft = UnityEngine.Random.Range(0, 2);
            if(randft == 0)
            {
                randOffset *= -1;
            }

            icon.FadeOut(0.6f).SetId(GetInstanceID());
            // The jump uses power 45, two bounces and a 3-second duration, while the icon fades
            // over 0.6 seconds. Both tweens carry the instance ID, so exiting the stage can
            // complete them.
            jumpFx.transform.DOLocalJump(new Vector3(pos.x + randOffset, pos.y), 45, 2, 3).SetEase(Ease.OutBack).SetId(GetInstanceID()).OnComplete(()=> 
            {
                Destroy(jumpFx);
            });
        }
    }
    
    /// <summary>
    /// Creates the entry on the first count and adds to it afterwards. For example, a UFO reward of
    /// 5 followed by one mined coin gives 6.
    /// </summary>
    private void AddCoinResultCount(int coinTid, int count)
    {
        if(m_result.ContainsKey(coinTid))
        {
            m_result[coinTid] += count;
        }
        else
        {
            m_result.Add(coinTid, count);
        }

        Lw.Debug("EventCoin result count added - {0}", coinTid);
    }

    #region 이벤트 핸들러.
    /// <summary>
    /// The lookup by UID means events for coins that are no longer in the list, for example after a
    /// brick change, only log an error and count nothing.
    /// </summary>
    private void HandleEventCoinMined(object sender, GameEventArgs e)
    {
        int tid = e.GetValue<int>("TID");
        Guid uid = e.GetValue<Guid>("UID");
        EventCoin ec = FindEventCoin(uid);
        if(ec != null)
        {
            AddCoinResultCount(tid, 1);
            CreateMiningFx(ec);
            DestroyEventCoin(uid);
            // The next coin in list order takes focus. If none are left, the brick index advances
            // instead.
            m_hitTarget = null;

            if(m_spawnCoins.Count > 0)
            {
                m_hitTarget = m_spawnCoins[0];
                m_hitTarget.SetFocus();
            }
            else
            {
                GameApp.User.CurrentEventStage.SetNextBrickIndex();
            }
        }
        else
        {
            Lw.Error("EventCoin not found.");
        }
    }

    private void HandleBrickChanging(object sender, GameEventArgs e)
    {
        // Coins removed here are destroyed without being counted.
        DestroyCoins();
    }

    private void HandleBrickChanged(object sender, GameEventArgs e)
    {
        // Respawns from the same drop box that was set on stage entry.
        SpawnCoins();
    }

    private void HandleEventUFOReward(object sender, GameEventArgs e)
    {
        // The Items payload is cast to ShopRewardItem[]. Each item's Count is added under its TID,
        // merging UFO rewards into the same result tally.
        ShopRewardItem[] items = (ShopRewardItem[])e["Items"];
        foreach(ShopRewardItem item in items)
        {
            AddCoinResultCount(item.TID, item.Count);
        }
    }
    #endregion
}
