/*
 * Shows the HP bar of an obstacle brick on the current stage, along with the reward icons sitting
 * on it. It fades in when an obstacle brick is entered, and fades out when the brick is destroyed
 * or the stage no longer has one. Each HP change compares the bar value before and after the
 * change: dropping below half pays the center item, and reaching zero pays the right item and
 * fades the widget out. Rewards are puzzle pieces on a first attempt and stars on a retry, and
 * each payout sends a mined event with the item's position index.
 */
using UnityEngine;
using DorroNo;
using DG.Tweening;

[RequireComponent(typeof(UIWidget))]
public class UCObstacleSlider : XBehaviour {
    private const string kPuzzleIconName = "icon_puzzle";
    private const string kStarIconName = "icon_star";

    private UIWidget m_widget;

    public UISlider HpBar;
    public UILabel HpLabel;

    public GameObject CenterItem;
    public UISprite CenterItemIcon;

    public GameObject RightItem;
    public UISprite RightItemIcon;

    /// <summary>
    /// Returns the bar thumb's world position converted to UI-local coordinates.
    /// </summary>
    public Vector3 GetThumbPosition() {
        return EzUI.WorldToUILocalPoint(HpBar.thumb.position);
    }
        
    protected override void OnInit() {
        m_widget = GetComponent<UIWidget>();
        // Starts invisible; TryEnter fades it in only when the current brick is an obstacle.
        m_widget.alpha = 0;
    }

    protected void Start() {    
        TryEnter();

        AddEventListener(EventId.ObstacleHpChanged, HandleObstacleHpChanged);
        AddEventListener(EventId.BrickChanged, HandleBrickChanged);
        AddEventListener(EventId.ActiveStageChanged, HandleActiveStageChanged);
    }
    
    #region Method
    protected void TryEnter() {
        PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();
        if (playerStage.IsObstacleBrick == false)
            return;

        PlayerObstacleBrick obstacleBrick = playerStage.CurrentBrick as PlayerObstacleBrick;
        if (obstacleBrick == null) {
            return;
        }

        int itemCount = obstacleBrick.RemainItemCount;
        bool isRetry = playerStage.RetryCount > 0;
        // Stage 400001 on a retry shows no items at all. Elsewhere, two or more remaining items
        // show both icons, one shows only the right icon, and zero shows none.
        if(playerStage.TID == 400001 && isRetry == true) {
            CenterItem.SetActive(false);
            RightItem.SetActive(false);
        }
        else {
            CenterItem.SetActive(itemCount > 1);
            RightItem.SetActive(itemCount > 0);
        }
		
        if (CenterItem.activeSelf) {
            CenterItemIcon.spriteName = !isRetry ? kPuzzleIconName : kStarIconName;
        }

        if (RightItem.activeSelf) {
            RightItemIcon.spriteName = !isRetry ? kPuzzleIconName : kStarIconName;
        }

        // 최초 텍스트 초기화.
        float curHp = obstacleBrick.CurrentHp;
        float maxHp = obstacleBrick.MaxHp;
        // Both values are floats, so 300 of 1000 HP puts 0.3 on the bar.
        float hpPercent = (curHp / maxHp);
        HpBar.value = hpPercent;
        HpLabel.text = string.Format("{0}/{1}", obstacleBrick.CurrentHp.ToPriceString(), obstacleBrick.MaxHp.ToPriceString());

        // Stops any running fade, so a fade-out still in progress cannot override this fade-in.
        m_widget.TweenCancel();
        m_widget.FadeIn(0.35f, Ease.Linear);
    }

    protected void Exit() {
        // 이미 사라진 상태. (알파 0)
        if (m_widget.alpha <= 0f)
            return;
        // Reached only while some alpha remains; any running fade is stopped before the fade-out
        // starts.
        m_widget.TweenCancel();
        m_widget.FadeOut(0.5f, Ease.Linear);
    }
    #endregion

    #region Event
    private void HandleObstacleHpChanged(object sender, GameEventArgs e) {
        PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();
        if (playerStage.IsObstacleBrick == false)
            return;

        PlayerObstacleBrick obstacleBrick = playerStage.CurrentBrick as PlayerObstacleBrick;

        // The bar still holds the previous fraction, so it serves as the HP before this change.
        var beforeHpPercent = HpBar.value;
        float curHp = obstacleBrick.CurrentHp;
        float maxHp = obstacleBrick.MaxHp;
        var afterHpPercent = (curHp / maxHp);

        HpBar.value = afterHpPercent;
        HpLabel.text = string.Format("{0}/{1}", obstacleBrick.CurrentHp.ToPriceString(), obstacleBrick.MaxHp.ToPriceString());

        GameEventArgs eventArgs;
        // Pays the center item only on the change that crosses 50%: 0.6 to 0.4 pays, while 0.4 to
        // 0.3 does not. The item is then hidden, so it cannot pay twice.
        if (CenterItem.activeSelf && afterHpPercent < 0.5f && beforeHpPercent >= 0.5f) {
            eventArgs = new GameEventArgs();
            eventArgs.Add("PosIndex", 1);

            if (CenterItemIcon.spriteName == kPuzzleIconName) {
                SendEvent(EventId.PuzzleMined, eventArgs);
                playerStage.AddOwningPuzzlePieces();
            }
            else {
                SendEvent(EventId.StarMined, eventArgs);
                playerStage.AddStar(1);
            }

            obstacleBrick.RemainItemCount -= 1;

            CenterItem.SetActive(false);
        }
            
        if (RightItem.activeSelf) { 
            if (obstacleBrick.CurrentHp <= 0) {
                eventArgs = new GameEventArgs();
                eventArgs.Add("PosIndex", 2);

                if (RightItemIcon.spriteName == kPuzzleIconName) {
                    SendEvent(EventId.PuzzleMined, eventArgs);
                    playerStage.AddOwningPuzzlePieces();
                    obstacleBrick.RemainItemCount -= 1;

                    // Any items still counted when the right puzzle is paid become extra puzzle
                    // pieces, bringing the remaining count down to zero.
                    while(obstacleBrick.RemainItemCount > 0) {
                        playerStage.AddOwningPuzzlePieces();
                        obstacleBrick.RemainItemCount -= 1;
                    }
                }
                else {
                    SendEvent(EventId.StarMined, eventArgs);
                    playerStage.AddStar(1);
                }

                RightItem.SetActive(false);
                Exit();
            }
        }
        else {
            // Without a right item, the widget simply fades out once HP reaches zero.
            if (obstacleBrick.CurrentHp <= 0)
                Exit();
        }
    }

    private void HandleBrickChanged(object sender, GameEventArgs e) {
        TryEnter();
    }

    private void HandleActiveStageChanged(object sender, GameEventArgs e) {
        PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();
        if (playerStage.IsObstacleBrick) {
            TryEnter();
        }
        else {
            Exit();
        }
    }
    #endregion
}
