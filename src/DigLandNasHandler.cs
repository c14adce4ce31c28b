using UnityEngine;
using Nas;
using DorroNo;

/// <summary>
/// Relays point-wall plugin callbacks. After the wall closes it polls the point balance several
/// times and turns any balance into item kItemId.
/// </summary>
public class DigLandNasHandler : EventHandler
{
    public const string kItemId = "136";    // 캔디

    /// <summary>
    /// 테스트용 Nas Id로 진행해야 할 경우 true
    /// </summary>
    public bool isTestMode = false;

    /// <summary>
    /// 캔디 구매 요청중인지 여부
    /// </summary>
    private bool m_purchasing = false;

    private System.DateTime m_scheduleStart;

    public void Init(string userId)
    {
        Plugin.Instance.init(isTestMode, userId, "@GameApp"); // 넷마블 포인트 적립을 위한 초기 설정
    }

    public void Open()
    {
        Log.Trace("OnNASWallOpen");
        // Polling stops while the wall is open; closing it starts a fresh schedule.
        StopScheduleExchangePoint();
        string userId = GameApp.User.PlayFabId;
        Plugin.Instance.open(userId);        // 넷마블 포인트 월을 띄운다.
    }

    #region 적립금 환전 관련

    public override void OnNASWallClose()
    {
        Log.Trace("OnNASWallClose");
        StartScheduleExchangePoint();
    }

    private void StartScheduleExchangePoint()
    {
        // Pending polls are cancelled first so that closing the wall twice does not stack two
        // schedules.
        CancelInvoke("TryExchangePoint");

        m_scheduleStart = System.DateTime.Now;
        Log.Trace("Nas, StartScheduleExchangePoint ({0})", m_scheduleStart.ToString());
        // Polls run 0, 10, 30, 60, 180, 300 and 600 seconds after closing. Each poll only asks for
        // the balance; OnUserPointSuccess does the exchange.
        Invoke("TryExchangePoint", 0f);
        Invoke("TryExchangePoint", 10f);
        Invoke("TryExchangePoint", 30f);
        Invoke("TryExchangePoint", 60f);
        Invoke("TryExchangePoint", 180f);
        Invoke("TryExchangePoint", 300f);
        Invoke("TryExchangePoint", 600f);
    }

    private void StopScheduleExchangePoint()
    {
        Log.Trace("Nas, StopScheduleExchangePoint ({0})", System.DateTime.Now.ToString());
        CancelInvoke("TryExchangePoint");
    }

    private void TryExchangePoint()
    {
        Log.Trace("Nas, TryExchangePoint (After: {0}sec)", (System.DateTime.Now - m_scheduleStart).TotalSeconds);
        Plugin.Instance.getUserPoint();      // 넷마블 포인트 조회를 한다.
    }

    // 넷마블 포인트 조회 요청 처리
    public override void OnUserPointSuccess(int point, string unit)
    {
        // Several scheduled polls can report the same balance, so only one purchase is sent at a
        // time. Any of the three purchase callbacks clears the flag.
        if (!m_purchasing && point > 0)
        {
            m_purchasing = true;
            // The whole balance is offered for the exchange.
            Plugin.Instance.purchaseItem(kItemId, point);  // 포인트가 있으면 캔디를 교환한다.
        }
    }

    // 넷마블 포인트 조회 에러 처리
    public override void OnUserPointError(int code)
    {
    }

    // 아이템 구입 요청 결과 처리
    public override void OnPurchaseItemSuccess(string itemId, int purchaseCount, int point, string unit)
    {
        m_purchasing = false;
        Debug.Log("OnPurchaseItemSuccess > 아이템 구매가 완료되었습니다. 남은 적립금 : " + point + " " + unit + " / itemId > " + itemId + " / purchaseCount > " + purchaseCount);

        // With a count of zero the schedule keeps running, so later polls try again.
        if (purchaseCount > 0)
        {
            StopScheduleExchangePoint();
            GameApp.User.ServerData.ExchangeNasPoint(purchaseCount);     // 교환한 캔디만큼 서버에 알려준다.
        }
    }

    // 아이템 구입 요청 결과 처리 - 적립금이 부족하여 아이템을 구매하지 못 했을 경우
    public override void OnPurchaseItemNotEnoughPoint(string itemId, int purchaseCount)
    {
        Debug.Log("OnPurchaseItemNotEnoughPoint > 적립금이 부족해서 아이템을 구매할 수 없습니다. / itemId > " + itemId + " / purchaseCount > " + purchaseCount);
        m_purchasing = false;
    }

    // 아이템 구입 요청 결과 처리 - 에러
    public override void OnPurchaseItemError(string itemId, int purchaseCount, int errorCode)
    {
        Debug.Log("OnPurchaseItemError > 아이템 구매 시 오류가 발생했습니다. 오류 코드 : " + errorCode + " / itemId > " + itemId + " / purchaseCount > " + purchaseCount);
        m_purchasing = false;
    }

    #endregion
}
