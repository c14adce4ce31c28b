/*
 * Shows one ranking coin with a hit-point bar: SetDataSource loads its hit count and icon, each
 * HitCoin subtracts the damage that CoinHitParam computes, and the hit that takes the points to
 * zero or below sends RankingCoinMined with the coin's ID.
 */
using UnityEngine;
using DataModel;
using DorroNo;
using DG.Tweening;

public class RankingCoin : XBehaviour
{
    public UI2DSprite       Image;
    public UISlider         HpBar;

    private int             m_coinID;
    private float           m_currentHp = 0;
    private float           m_maxHp = 0;
    private Vector3         m_coinPosition;

    protected override void OnInit()
    {

    }

    public void SetDataSource(RankingItem item)
    {
        int tid = TypeID.MakeRankingCoinTID(item.CoinType);
        RankingCoinData data = FindData<RankingCoinData>(tid);
        if (data != null)
        {
            // Only a coin whose stage matches the current stage gets its ID and hit points;
            // otherwise they stay 0 and HitCoin returns at once.
            int stageTID = 400000 + item.Stage;
            if (stageTID == GameApp.User.CurrentStageTID)
            {
                m_coinID = item.Id;
                m_maxHp = data.HitCount;
                m_currentHp = data.HitCount;
                m_coinPosition = transform.localPosition;

                Image.sprite2D = ResourceManager.LoadSprite(data.Icon);
                HpBar.value = 1f;

                Lw.Debug("@ 랭킹 코인 설정 ID : {0}, HP : {1}", m_coinID, m_maxHp);
            }
        }
        else
        {
            Lw.Debug("@ 랭킹 코인 없어요,,,");
        }
    }

    public void HitCoin(CoinHitParam param)
    {
        // Once the points reach zero, every later hit just pins the bar at 0, so RankingCoinMined
        // is sent only once.
        if (m_currentHp <= 0)
        {
            m_currentHp = 0;
            HpBar.value = 0;
            return;
        }

        m_currentHp -= param.GetDamage();
        
        // The shake ends by restoring the position saved in SetDataSource, so repeated shakes do
        // not drift the coin.
        transform.DOShakePosition(0.3f, 3.0f).OnComplete(() =>
        {
            transform.localPosition = m_coinPosition;
        });

        if (m_currentHp <= 0)
        {
            int eventType = (int)GameEvents.RankingCoinMined;
            var eventArgs = new GameEventArgs();
            eventArgs.Add("CoinID", m_coinID);
            SendEvent(eventType, eventArgs);

            m_currentHp = 0;
            HpBar.value = 0;
        }
        else
        {
            // For example, HitCount 30 and a plain touch hit of 6 leave 24, a bar value of 0.8.
            HpBar.value = m_currentHp / m_maxHp;
        }

    }
}

public struct CoinHitParam
{
    public CoinHitType hitType;
    public float passiveSkinDrillBonus;
    public bool usingPowerCandy;

    public float GetDamage()
    {
        // Touch hits deal 6, or 18 with power candy; other hits deal 20 times
        // passiveSkinDrillBonus, tripled with power candy, so a bonus of 1.5 gives 30 or 90 and a
        // bonus left at 0 gives nothing.
        if (hitType == CoinHitType.TouchHit)
        {
            return usingPowerCandy ? 18 : 6;
        }
        else
        {
            float r = 20.0f * passiveSkinDrillBonus;
            if (usingPowerCandy)
                r *= 3;
            return r;
        }
    }

}
