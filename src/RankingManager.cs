/*
 * Tracks ranking coins and syncs them with PlayFab. GetNextRankingItem issues an item tied to the
 * first server-issued id. UpdateRankingItem consumes that id and queues the item, and
 * UpdateRankingInfo uploads the queue to a cloud script, which returns fresh ids and the player's
 * coin totals. The queue and ids are kept AES-encrypted in PlayerPrefs; they are loaded on init
 * and saved on pause. SyncTitleRankingInfo fires three requests in parallel and raises event 102
 * once all three have answered, while other refreshes raise event 101 with the same
 * TitleRankingInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DorroNo;
using DorroNo.External;

using PlayFab;
using PlayFab.ClientModels;
using Newtonsoft.Json;

public class RankingManager : XBehaviour
{
    /// <summary>
    /// Indexes into m_updateFlag, one per parallel request that SyncTitleRankingInfo issues.
    /// </summary>
    private const int kFlagTop10 = 0;
    private const int kFlagAroundMe = 1;
    private const int kFlagMe = 2;

    private LocalData m_data;
    private TitleRankingInfo m_titleRankInfo;
    /// <summary>
    /// Both timestamps double as in-flight locks: DateTime.MaxValue makes the elapsed time
    /// negative, so the throttle checks reject calls until a response stores DateTime.Now.
    /// </summary>
    private DateTime m_lastSyncTime;
    private DateTime m_lastUpdateTime;
    private bool[] m_updateFlag;
    /// <summary>
    /// When true, UpdateRankingInfo shortens its throttle from 15 to 3 seconds for one call and
    /// then clears the flag.
    /// </summary>
    private bool m_hasPriorityRequest;

    public TitleRankingInfo RankingInfo => m_titleRankInfo;

    // 력-바로 렌더링 됐으면 하는 Send를 1회 한정으로 사용.
    public void SetPriorityRequestOnce(bool value)
    {
        m_hasPriorityRequest = value;
    }

    protected override void OnInit()
    {
        LocalLoad();
        
        m_updateFlag = new bool[3];
        m_lastSyncTime = DateTime.MinValue;
        m_lastUpdateTime = DateTime.MinValue;
        m_titleRankInfo = new TitleRankingInfo();
    }

    protected void Start()
    {
        AddEventListener(1009, HandleVideoAdRewarded);
    }

    public void ShowLeaderBoard()
    {
        DlgRankingBoard.Show();
    }
    private void HandleVideoAdRewarded(object sender, GameEventArgs e)
    {
        // Applies the reward totals locally and publishes them at once. After 3 seconds it
        // re-reads the around-me board and publishes again.
        AdCompleteReward complete = (AdCompleteReward)e["Reward"];

        m_titleRankInfo.Me.Score = complete.Score;
        m_titleRankInfo.Me.Gold = complete.Gold;
        m_titleRankInfo.Me.Silver = complete.Silver;
        m_titleRankInfo.Me.Bronze = complete.Bronze;

        GameEventArgs args = new GameEventArgs();
        args.Add("Data", m_titleRankInfo);
        SendEvent(101, args);

        PerformWithDelay(3.0f, () =>
        {
            UpdateLeaderboardAround(() =>
            {
                GameEventArgs refreshArgs = new GameEventArgs();
                refreshArgs.Add("Data", m_titleRankInfo);
                SendEvent(101, refreshArgs);
            });
        }, 1);
    }
    /// <summary>
    /// Sends queued items to the UpdateRankingInfoV2 cloud script at most once per 15 seconds, or
    /// per 3 seconds for a priority call. The queue and its saved copy are cleared as soon as the
    /// request is built, and a non-null result replaces the coin totals and server ids.
    /// </summary>
    public void UpdateRankingInfo()
    {
        var passedSeconds = (DateTime.Now - m_lastUpdateTime).TotalSeconds;
        if (!m_hasPriorityRequest)
        {
            // For example, 10 seconds after the last response a normal call returns here, while a
            // priority call proceeds.
            if (passedSeconds < 15)
            {
                Lw.Debug("Term of update is too short! or progressing not finished.");
                return;
            }
        }
        else
        {
            if (passedSeconds < 3)
            {
                Lw.Debug("Priority update is too short! or progressing not finished.");
                return;
            }
        }
        SetPriorityRequestOnce(false);
        m_lastUpdateTime = DateTime.MaxValue;

        UpdateRankRequest request = new UpdateRankRequest(m_data.ClientItems.ToArray(), "AOS", Application.version);
        Lw.Debug("Request update rank info. Count: {0}", m_data.ClientItems.Count);
        LocalReset();

        PlayFabService.ExecuteWithoutPlayStreamEvent("UpdateRankingInfoV2", request, (result) =>
        {
            // Runs even when result is null, which releases the MaxValue lock.
            m_lastUpdateTime = DateTime.Now;
            
            if (result != null)
            {
                m_titleRankInfo.Me.Gold = result.GetIntValue("Gold");
                m_titleRankInfo.Me.Silver = result.GetIntValue("Silver");
                m_titleRankInfo.Me.Bronze = result.GetIntValue("Bronze");
                m_titleRankInfo.Me.Score = result.GetIntValue("Score");

                int[] serverIds = result.GetIntArrayValue("ItemIds");
                m_data.SetServerIds(serverIds);
                VersionInfo.Instance = result.Deserialize<VersionInfo>("VersionInfo");

                PerformWithDelay(3.0f, () =>
                {
                    UpdateLeaderboardAround(() =>
                    {
                        GameEventArgs args = new GameEventArgs();
                        args.Add("Data", m_titleRankInfo);
                        SendEvent(101, args);
                    });
                }, 1);
            }
        }, true);
    }

    /// <summary>
    /// Refreshes the around-me board, the top entries and the player's own statistics together, at
    /// most once per 5 seconds. Error handlers also invoke their listeners, so event 102 follows
    /// the third callback whether the requests succeed or fail.
    /// </summary>
    public void SyncTitleRankingInfo()
    {
        var passedSeconds = (DateTime.Now - m_lastSyncTime).TotalSeconds;
        if (passedSeconds < 5.0f)
        {
            return;
        }

        ResetUpdateFlag();

        m_lastSyncTime = DateTime.MaxValue;

        UpdateLeaderboardAround(() =>
        {
            SetUpdateFlag(kFlagAroundMe);
        });
        UpdateLeaderboardTop10(() =>
        {
            SetUpdateFlag(kFlagTop10);
        });
        UpdateMyStatistics(() =>
        {
            SetUpdateFlag(kFlagMe);
        });
    }
    #region Utilities

    /// <summary>
    /// Drops both the persisted copy and the in-memory lists.
    /// </summary>
    private void LocalReset()
    {
        if (PlayerPrefs.HasKey("RankingItemInfo"))
        {
            PlayerPrefs.DeleteKey("RankingItemInfo");
            PlayerPrefs.Save();
        }
        m_data.Reset();
    }

    /// <summary>
    /// An empty stored value, or JSON that yields null, leaves a fresh empty LocalData.
    /// </summary>
    private void LocalLoad()
    {
        string data = PlayerPrefs.GetString("RankingItemInfo", string.Empty);
        if (string.IsNullOrEmpty(data) == false)
        {
            var decryptedData = DorroNo.Cipher.AES.Decrypt(data, "RankingItemInfo");

            m_data = JsonConvert.DeserializeObject<LocalData>(decryptedData);
        }
        
        if (m_data == null)
        {
            m_data = new LocalData();
        }
    }
    private void LocalSave()
    {
        var serializedData = JsonConvert.SerializeObject(m_data, Formatting.None);
        var encryptedData = DorroNo.Cipher.AES.Encrypt(serializedData, "RankingItemInfo");

        PlayerPrefs.SetString("RankingItemInfo", encryptedData);
        PlayerPrefs.Save();
    }

    private void ResetUpdateFlag()
    {
        m_updateFlag[kFlagTop10] = false;
        m_updateFlag[kFlagAroundMe] = false;
        m_updateFlag[kFlagMe] = false;
    }
    /// <summary>
    /// When all three flags are set, it publishes event 102, clears the flags and stamps
    /// m_lastSyncTime, which lifts the sync lock.
    /// </summary>
    private void SetUpdateFlag(int flag)
    {
        m_updateFlag[flag] = true;
        
        if (IsUpdateFlagSetAll())
        {
            GameEventArgs args = new GameEventArgs();
            args.Add("Data", m_titleRankInfo);
            SendEvent(102, args);

            ResetUpdateFlag();
            m_lastSyncTime = DateTime.Now;
        }
    }
    private bool IsUpdateFlagSetAll()
    {
        return m_updateFlag[kFlagTop10]
            && m_updateFlag[kFlagAroundMe]
            && m_updateFlag[kFlagMe];
    }

    /// <summary>
    /// Holds the server-issued ids not yet used for coins and the collected items awaiting upload.
    /// It is serialized to JSON for PlayerPrefs.
    /// </summary>
    public class LocalData
    {
        public LocalData()
        {
            ServerIds = new List<int>();
            ClientItems = new List<RankingItem>();
        }

        public List<int> ServerIds { get; set; }
        public List<RankingItem> ClientItems { get; set; }

        public void SetServerIds(int[] Ids)
        {
            ServerIds.Clear();
            ServerIds.AddRange(Ids);
        }

        public void Reset()
        {
            ServerIds.Clear();
            ClientItems.Clear();
        }
    }

    /// <summary>
    /// Returns null when stage data is missing, the appear chance is 0, the roll fails, or no id is
    /// available; the last case also starts an upload. The item takes ServerIds[0] without removing
    /// it.
    /// </summary>
    public RankingItem GetNextRankingItem()
    {
        RankingCoinType type = RankingCoinType.Bronze;

        var data = this.FindData<DataModel.StageData>(GameApp.User.CurrentStageTID);
        if (data == null)
        {
            Lw.Warning("StageData is null, StageTID:{0}", GameApp.User.CurrentStageTID);
            return null;
        }
        if (data.RankItemAppear == 0)
        {
            Lw.Debug("랭크 아이템 등장 확률이 0이라서 출현 안함.");
            return null;
        }
        int appear = data.RankItemAppear;
        var define = GameApp.GetDefine("GAS_LAYER_COIN_DROP_DOWN");
        // On repeat-brick stages the chance is scaled: 40 with a define value of 0.5 gives 20.
        if (define.Enabled && GameApp.User.GetCurrentPlayerStage().IsRepeatBrick)
        {
            appear = (int)(appear * define.Value);
            Lw.Debug("가스층 코인 드롭률 감소, {0} -> {1} ", data.RankItemAppear, appear);
        }

        // Range(0, 100) yields 0 to 99, so appear is a percentage: 20 passes only for rolls 0 to
        // 19.
        int weight = UnityEngine.Random.Range(0, 100);
        if (weight >= appear)
        {
            Lw.Debug("랭크 아이템 등장 확률에 들어오지 못함. 추첨:{0} >= 확률:{1}", weight, appear);
            return null;
        }

        if (m_data.ServerIds.Count == 0)
        {
            Lw.Debug("서버랑 동기화 할 수 있는 Id가 없어 이번엔 지급 불가. 서버에 요청 시작.");
            UpdateRankingInfo();
            return null;
        }

        var petCount = GameApp.User.GetOwningPetCount();
        // Each owned pet adds 0.3, so 2 pets give 1.6, which is passed with 5000 to the weighted
        // pick.
        var petBonus = 1.0f + petCount * 30 * 0.01f;
        var item = data.RankItem.RandomPickWithSpecificWeight(5000, petBonus);
        // 5000 gives Gold, 5001 gives Silver, and any other pick stays Bronze.
        if (item.ItemID == 5000)
        {
            type = RankingCoinType.Gold;
        }
        else if (item.ItemID == 5001)
        {
            type = RankingCoinType.Silver;
        }

        int id = m_data.ServerIds[0];
        Lw.Debug("랭킹 아이템 발급 완료. (Id:{0}, CoinType:{1})", id, type );
        RankingItem ri = new RankingItem();
        ri.Id = id;
        ri.Stage = data.Number;
        ri.CoinType = (int)type;

        return ri;
    }

    /// <summary>
    /// Accepts a coin only if its id equals the head of ServerIds, so ids are consumed in issue
    /// order. It then removes the id, queues the item and attempts an upload, which may be
    /// throttled.
    /// </summary>
    public void UpdateRankingItem(RankingItem item)
    {
        Lw.Debug("랭킹 코인 획득 시도. Type({0}), Id({1})", item.CoinType, item.Id);
        if (m_data.ServerIds.Count == 0)
        {
            Lw.Warning("서버에서 발급한 아이디가 없는 상태에서 업데이트 요청. 해킹 의심됨.");
            return;
        }
        if (m_data.ServerIds[0] != item.Id)
        {
            Lw.Warning("서버에서 발급한 아이디와 다른 아이템을 업데이트 요청. 해킹 의심됨.");
            return;
        }

        m_data.ServerIds.RemoveAt(0);
        m_data.ClientItems.Add(item);

        UpdateRankingInfo();
    }
    #endregion

    #region PlayFab.Statistic
    /// <summary>
    /// The error callback still invokes completeListener so a sync round can finish.
    /// </summary>
    private void UpdateMyStatistics(Action completeListener)
    {
        GetPlayerStatisticsRequest request = new GetPlayerStatisticsRequest()
        {
            StatisticNames = new List<string>()
            {
                "Ranking",
                "GoldCoin",
                "SilverCoin",
                "BronzeCoin",
            }
        };
        PlayFabClientAPI.GetPlayerStatistics(request,
        (result) =>
        {
            m_titleRankInfo.UpdateMe(result);
            completeListener?.Invoke();
        },
        (error) =>
        {
            PlayFabService.LogFailure(error);
            completeListener?.Invoke();
        });
    }
    private void UpdateLeaderboardAround(Action completeListener)
    {
        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest()
        {
            StatisticName = "Ranking",
            MaxResultsCount = 8,
            ProfileConstraints = new PlayerProfileViewConstraints
            {
                ShowDisplayName = true
            }
        };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(request,
        (result) =>
        {
            m_titleRankInfo.Update(result);
            completeListener?.Invoke();
        },
        (error) =>
        {
            PlayFabService.LogFailure(error);
            completeListener?.Invoke();
        });
    }
    public void UpdateLeaderboardTop10(Action completeListener)
    {
        GetLeaderboardRequest request = new GetLeaderboardRequest()
        {
            StatisticName = "Ranking",
            StartPosition = 0,
            MaxResultsCount = 100
        };
        PlayFabClientAPI.GetLeaderboard(request,
        (result) =>
        {
            m_titleRankInfo.Update(result);
            completeListener?.Invoke();
        },
        (error) =>
        {
            PlayFabService.LogFailure(error);
            completeListener?.Invoke();
        });
    }
    #endregion

    #region Unity 진단
    /// <summary>
    /// Pausing the app is the only point where the ranking data is written to PlayerPrefs.
    /// </summary>
    protected void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            LocalSave();
        }
    }
    #endregion
}
