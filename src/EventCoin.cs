/*
 * A tappable coin with hit points. SetDataSource looks up a RankingCoinData row by TID, gives the
 * coin a fresh Guid, uses the row's HitCount as its HP and records its resting position. SetFocus
 * reveals the HP bar. HitCoin subtracts damage, shakes the coin and, when HP reaches zero, sends
 * EventCoinMinedId carrying TID and UID, which EventCoinManager handles.
 */
using DG.Tweening;
using System;
using DataModel;
using UnityEngine;
using DorroNo;

public class EventCoin : XBehaviour
{
    public UI2DSprite icon;
    public UISlider hpBar;

    private int             m_coinTid;
    private float           m_currentHp;
    private float           m_maxHp;
    private Vector3         m_startPosition;
    /// <summary>
    /// Stays Guid.Empty until a row is found. Each successful SetDataSource issues a new Guid, so
    /// the mined event names this instance even when several coins share a TID.
    /// </summary>
    private Guid            m_uid;
    private bool            m_isFocused = false;

    public Guid Uid
    {
        get
        {
            return m_uid;
        }
    }

    public int Tid
    {
        get
        {
            return m_coinTid;
        }
    }

    protected override void OnInit()
    {
        hpBar.SetActive(false);
    }

    protected override void OnRelease()
    {
        if(icon.sprite2D != null)
        {
            icon.sprite2D = null;
        }
    }

    public void SetDataSource(int rankingCoinTid)
    {
        // Cleared first so that a failed lookup leaves Uid empty and Tid 0 instead of the previous
        // coin's values.
        m_uid = Guid.Empty;
        m_coinTid = 0;

        RankingCoinData rankingCoinData = FindData<RankingCoinData>(rankingCoinTid);
        if (rankingCoinData != null)
        {
            m_uid = Guid.NewGuid();
            m_coinTid = rankingCoinData.TID;
            m_maxHp = rankingCoinData.HitCount;
            m_currentHp = rankingCoinData.HitCount;
            // Captured at setup as the rest point for the shake tween, so the position must
            // already be placed before this call, as the manager does.
            m_startPosition = transform.localPosition;

            icon.sprite2D = ResourceManager.LoadSprite(rankingCoinData.Icon);
            hpBar.value = 1.0f;
        }
        else
        {
            Lw.Error("RankingCoinData not found.({0})", rankingCoinTid);
        }
    }

    public void SetFocus()
    {
        m_isFocused = true;
        hpBar.SetActive(true);
    }

    public void HitCoin(CoinHitParam param)
    {
        // A coin whose HP is already zero or below returns here with no shake and no event, so the
        // mined event is not re-sent after the hit that emptied it.
        if (m_currentHp <= 0)
        {
            m_currentHp = 0;
            hpBar.value = 0;
            return;
        }

        m_currentHp -= param.GetDamage();

        // The shake lasts 0.3 seconds with strength 3. OnComplete snaps back to the recorded start
        // so the coin is not left displaced.
        transform.DOShakePosition(0.3f, 3).OnComplete(()=> 
        {
            transform.localPosition = m_startPosition;
        });

        if (m_currentHp <= 0.0f)
        {
            m_currentHp = 0;
            hpBar.value = 0;

            int tid = EventConst.EventCoinMinedId;
            GameEventArgs e = new GameEventArgs();
            e.Add("TID", m_coinTid);
            e.Add("UID", m_uid);
            SendEvent(tid, e);
        }
        else
        {
            // For example, a max HP of 5 after two hits of 1 leaves 3, so the bar shows 3 / 5 =
            // 0.6.
            hpBar.value = m_currentHp / m_maxHp;
        }
    }
}
