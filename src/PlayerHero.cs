/*
 * Extends PlayerUnit with the main character's stamina, groggy state and skins. The hero's level
 * maps to a level TID used to look up HeroData, and LevelUp refills stamina from that row. Setting
 * CurStamina moves the hero into and out of the groggy state. Owned skins both unlock UseSkin and
 * raise drill power through GetSkinPassiveDrillPowerUp.
 */
using UnityEngine;
using DataModel;
using Newtonsoft.Json;
using System.Collections.Generic;
using DorroNo;

public class PlayerHero : PlayerUnit
{
    public const int kSkinPassiveFactor = 15;

    public PlayerHero()
    {
    }

    public static int GetLevelTID(int level)
    {
        // Level is clamped to 1..1200 first, so level 0 gives 110001 and level 1500 gives 111200.
        return 110000 + Mathf.Clamp(level, 1, 1200);
    }

    public int UsingSkinTID
    {
        get;
        private set;
    }

    public int LevelTID
    {
        get
        {
            return PlayerHero.GetLevelTID(this.Level);
        }
    }

    private float m_maxStamina = 0;
    private float m_curStamina = 0;
    public float MaxStamina
    {
        get { return m_maxStamina; }
        set
        {
            m_maxStamina = value;
        }
    }

    public float CurStamina
    {
        get { return m_curStamina; }
        set
        {
            // Clamped against the current maximum, so MaxStamina must be set first; see LevelUp.
            m_curStamina = Mathf.Clamp(value, 0, m_maxStamina);
            NotifyPropertyChanged(EventIDs.HERO_STAMINA_CHANGED);
            
            // Groggy starts whenever stamina is set to 0, raising HERO_GROGGY_ENTER each such
            // time. It ends only when stamina is set back to the full maximum.
            if (m_curStamina == 0)
            {
                //더이상 깎일 stamina가 없다면...
                IsGroggy = true;
                NotifyPropertyChanged(EventIDs.HERO_GROGGY_ENTER);
            }
            if (IsGroggy && m_curStamina == m_maxStamina)
            {
                IsGroggy = false;
                NotifyPropertyChanged(EventIDs.HERO_GROGGY_EXIT);
            }
        }
    }
    public bool IsGroggy { get; private set; }

    [JsonProperty("OwningSkins")]
    private HashSet<int> m_owningSkins = new HashSet<int>();

    public override int LevelUp()
    {
        base.LevelUp();

        var heroData = this.FindData<HeroData>(this.LevelTID);

        // The maximum is assigned before the current value so the refill is not clamped to the old
        // maximum; the full refill also ends groggy.
        this.MaxStamina = heroData.Stamina;
        this.CurStamina = heroData.Stamina;

        return this.Level;
    }

    public float GetStaminaRate()
    {
        return m_curStamina / this.m_maxStamina;
    }

    public bool IsSkinUsed()
    {
        return UsingSkinTID != 0;
    }

    public void AddSkin(int skinTID)
    {
        // An already owned skin is ignored without events. A new one advances event quest 7100005
        // through GameApp.User and raises PLAYER_SKIN_ADDED.
        if (!m_owningSkins.Contains(skinTID))
        {
            m_owningSkins.Add(skinTID);
            Log.Trace("Skin added. {0}", skinTID);
            GameApp.User.ServerData.AddEventQuestValue(7100005);
            NotifyPropertyChanged(EventIDs.EVENT_COUNT_UPDATED);
            var handler = new GameEventArgs();
            handler.Add("SkinTID", skinTID);
            NotifyPropertyChanged(EventIDs.PLAYER_SKIN_ADDED, handler);
        }
    }

    public int GetOwningSkinCount()
    {
        return m_owningSkins.Count;
    }

    /// <summary>
    /// Each owned skin adds 15%: three skins give 1 + 3 × 15 × 0.01 = 1.45.
    /// </summary>
    public float GetSkinPassiveDrillPowerUp()
    {
        // 스킨 보유량에 따른 드릴니다 증가.
        return 1 + m_owningSkins.Count * PlayerHero.kSkinPassiveFactor * 0.01f;
    }

    public bool HasSkin(int skinTID)
    {
        return m_owningSkins.Contains(skinTID);
    }

    /// <summary>
    /// 사용할 Skin을 선택하거나 해제합니다.
    /// </summary>
    /// <param name="skinTID">Skin TID</param>
    /// <returns>true: 스킨 적용 성공, false: 스킨 적용 실패 (없는 스킨)</returns>
    public bool UseSkin(int skinTID)
    {
        // Only an owned skin can be used; otherwise UsingSkinTID is left as it is and false is
        // returned.
        if (HasSkin(skinTID))
        {
            Log.Trace("Skin changed. {0} -> {1}", UsingSkinTID, skinTID);
            UsingSkinTID = skinTID;

            var handler = new GameEventArgs();
            handler.Add("SkinTID", skinTID);
            NotifyPropertyChanged(EventIDs.PLAYER_SKIN_USED, handler);
            return true;
        }

        return false;
    }
}
