/*
 * Runs a skin shop around a scrolling skin list. Selecting a skin shows its name, a Spine preview,
 * its speed bonus and a buy, equip or equipped button. Buying goes through ServerData.BuyItem with
 * NetWait around the request. On success the user data is saved, the skin is added and equipped,
 * and the passive info, button and animation are refreshed. Equipping is local only. OnOpened
 * selects the equipped skin, or kDefultSkinTID when none is used. Update copies the panel alpha
 * onto the Spine skeleton every frame.
 */
using System.Collections;
using DataModel;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class DlgSkinShop : EzDialog
{
	/// <summary>
	/// The enum values match the buttonSelector indices that ChangeButtonStateBySkinID sets with
	/// each state.
	/// </summary>
	public enum ButtonState
	{
		CanBuy = 0,     // 구매할 수 있는 상태
        CanEquip = 1,   // 장착할 수 있는 상태
		Equipped = 2,   // 장착한 상태
    }

	public UCScrollSkin scroll;
    public UILabel nameLabel;
    public UILabel ability1;
    public UILabel ability2;
    public UILabel price;
    public UI2DSprite bg;
    public SkeletonAnimation spine;
	public UIButton buyButton;
	public GameObject buyButtonInfo;
	public GameObjectSelector buttonSelector;  // 0: 구매버튼, 1: 장착버튼, 2: 장착버튼 비활성
	// 스킨
	public UILabel labelOwnSkinCount;                                            // 소유중인 스킨 개수
	public UILabel labelOwnSkinPassive;                                          // 소유중인 스킨에 의한 장갑 강화율

    /// <summary>
    /// Null until a selection finds its SkinData; buying and equipping do nothing while it is null.
    /// </summary>
    public SkinData SelectedSkin { get; private set; }
    /// <summary>
    /// The UIRect on the same object, assigned in OnInit; Update uses its alpha to fade the Spine
    /// preview.
    /// </summary>
    private UIRect m_panel;
	const int kDefultSkinTID = 140002;

    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgSkinShop dlg = EzUI.OpenDialog<DlgSkinShop>("CP_DlgSkin", closeListener);
        dlg.SetDataSource(new Hashtable());
    }

	/// <summary>
    /// 스킨을 구매합니다.
    /// </summary>
    public void BuySelectedSkin()
    {
        if (SelectedSkin == null)
            return;

        // The purchase stops here when PlayError reports that the price cannot be paid.
        if (PlayError.NotEnoughCookies(SelectedSkin.Price))
            return;

        // NetWait is entered before the request and exited first in the callback, whatever the
        // outcome.
        NetWait.Enter(this);
        GameApp.User.ServerData.BuyItem(SelectedSkin.TID, SelectedSkin.Price, delegate(bool success) {
            NetWait.Exit(this); // 대기 종료

			// A failed purchase only ends the wait; no message is shown and nothing changes.
			if (success)
            {
                GameApp.SaveUserDataAsync(true);
                GameApp.User.Hero.AddSkin(SelectedSkin.TID);        // 구매
                GameApp.User.Hero.UseSkin(SelectedSkin.TID);        // 착용
				UpdateSkinPassiveInfo();											// 스킨에 의한 강화율 갱신
				// 스킨 상태 변화
	            var buttonState = ChangeButtonStateBySkinID(SelectedSkin.TID);
	            UpdateSpineAnimation(buttonState);
				// 구매성공 메시지
                DlgMessageBox.Show(Localization.Get("TEXT_BUY_SUCCESS"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
			}
		});
    }

    /// <summary>
    /// 스킨을 장착
    /// </summary>
    public void UseSelectedSkin()
    {
        if (SelectedSkin == null)
            return;

        // No ownership check or server call is made here; the hero's skin changes locally and the
        // button and animation are refreshed.
        GameApp.User.Hero.UseSkin(SelectedSkin.TID);        // 착용
		// 스킨 상태 갱신
	    var buttonState = ChangeButtonStateBySkinID(SelectedSkin.TID);
	    UpdateSpineAnimation(buttonState);
    }

    /// <summary>
    /// Empty; the content comes from OnInit and OnOpened instead.
    /// </summary>
    public override void SetDataSource(Hashtable dataSource)
    {
    }

    protected override void OnInit()
    {
        base.OnInit();
		UpdateSkinPassiveInfo();		// 스킨 패시브 갱신
        m_panel = GetComponent<UIRect>();
        // Subscribed here and unsubscribed in OnClosing.
        scroll.OnItemSelectionChanged += OnItemSelectionChanged;
    }

	/// <summary>
    /// 스킨 패시브 갱신
    /// </summary>
    void UpdateSkinPassiveInfo()
    {
        int ownSkin = GameApp.User.Hero.GetOwningSkinCount();                          // 소유중인 스킨 개수
		labelOwnSkinCount.text = ownSkin.ToString();                            // UI 갱신
		// The format receives 15 per owned skin, so 3 skins pass 45.
		labelOwnSkinPassive.text = string.Format(Localization.Get("TEXT_FORMAT_SKIN_PASSIVE"), ownSkin*15);		// UI 갱신
    }

    protected override void OnOpened()
    {
        base.OnOpened();

        if (GameApp.User.Hero.IsSkinUsed())
        {
            // 사용중인 것으로 선택, 사용중인 스킨이 없으면 기본 스킨으로 선택
            OnItemSelectionChanged(GameApp.User.Hero.UsingSkinTID);
        }
        else
        {
            OnItemSelectionChanged(kDefultSkinTID);
        }
    }

    protected override void OnOpening()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_ON);
    }

    protected override void OnClosing()
    {
        scroll.OnItemSelectionChanged -= OnItemSelectionChanged;
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_OFF);
    }

    protected void Update()
    {
        // Keeps the Spine preview fading together with the panel during dialog transitions.
        if (spine != null && spine.skeleton != null)
           spine.skeleton.a = m_panel.alpha;
    }

	// 버튼상태 변경
    protected ButtonState ChangeButtonStateBySkinID(int skinTID)
    {
        // Owned and in use returns Equipped (selector 2). Owned but not in use returns CanEquip
        // (selector 1). Not owned shows the buy info and returns CanBuy (selector 0).
        if (GameApp.User.Hero.HasSkin(skinTID))
		{
            // 이미 구매함.
			buyButtonInfo.SetActive(false);
			if (GameApp.User.Hero.UsingSkinTID == skinTID)
			{
				// 장착중
				buttonSelector.SelectedIndex = 2;
				return ButtonState.Equipped;
			}
			else
			{
				// 장착 가능
				buttonSelector.SelectedIndex = 1;
				return ButtonState.CanEquip;
			}
		}
		else
		{
            // 구매 필요함
			buyButtonInfo.SetActive(true);
			buttonSelector.SelectedIndex = 0;
			return ButtonState.CanBuy;
		}
    }

	// 스파인 애니메이션
	protected void UpdateSpineAnimation(ButtonState buttonState)
    {
        switch (buttonState)
        {
		case ButtonState.CanEquip:
			// CanEquip and CanBuy both play "enter"; only Equipped plays "joy".
			spine.AnimationState.SetAnimation(0, "enter", true);
			break;
		case ButtonState.Equipped:
			spine.AnimationState.SetAnimation(0, "joy", true);
			break;
		default:
			spine.AnimationState.SetAnimation(0, "enter", true);
			break;
		}
   }

	// 선택된 스킨이 바뀜
	protected void OnItemSelectionChanged(int skinTID)
	{
        // If the data is missing, an error is logged, SelectedSkin becomes null and the labels
        // keep showing the previous skin.
        SelectedSkin = FindData<SkinData>(skinTID);

        if (SelectedSkin == null)
        {
            Lw.Error("Skin data not found. ({0}, {1})", skinTID, TypeID.GetItemName(skinTID));
            return;
        }

        Lw.Debug("Selection changed. ({0})", skinTID);

        nameLabel.text = TypeID.GetItemName(skinTID);
        spine.Skeleton.SetSkin(SelectedSkin.SpineSkinName);

		// For example, an AddSpeed of 0.2 is shown as "Speed + 20%".
		ability1.text = string.Format("{0} + {1:0}%", Localization.Get("TEXT_SPEED"), SelectedSkin.AddSpeed * 100);
		ability2.text = string.Empty;

		// 버튼상태 변경
        ButtonState buttonState = ChangeButtonStateBySkinID(skinTID);
        UpdateSpineAnimation(buttonState);

        // Price and buy button are updated only for unowned skins. The button is enabled when Cash
        // is at least the price, so with 500 cash a 300 skin can be bought.
        if (buttonState == ButtonState.CanBuy)
        {
            price.text = SelectedSkin.Price.ToPriceString();
            buyButton.isEnabled = (GameApp.User.Cash >= SelectedSkin.Price) ? true : false;
        }
	}
}
