/*
 * Runs the pet page: shows the pet picked in the scroll list, and lets the player buy it, make it
 * the active pet, show or hide it, and switch its active ability. m_petTID holds the selection,
 * and each handler looks the pet up again by it. The buy, use and in-use panels follow ownership
 * and the active-pet TID. Cash, locale and pet-added events refresh the price, the labels and the
 * passive bonus.
 */
using DataModel;
using HellTap.PlayFabSample;
using DorroNo;

using System.Linq;

using UnityEngine;

public class PagePet : XBehaviour
{
   // 각각의 버튼
   public GameObject buyPet;
   public GameObject buyPetInfo;
   public GameObject usingPet; 
   public GameObject onUsePet;

   public UCScrollPet scroll;
   public UIButton button;
   public UI2DSprite Icon;
   public UILocalizeText LabelName;
   public UILabel LabelAbility1;
   public UILabel LabelAbility2;
   public UILabel LabelPrice;

   /*        패시브 어빌리티       
    *   - 액티브 어빌리티 존재시 핸들러를 통해 해당 어빌리티의 액티브/패시브 가능토글버튼 활성화
    *   - 액티브 어빌리티 부재시 UI레이아웃 변경
    */    
   public GameObject activeAbility;
   public UIToggle toggleActiveAbility;

   /*     보유팻 정보
    *   - 보유팻 개수 표기
    *   - 보유팻 개수에따라 패스시브 어빌리티가 실시간으로 갱신되어 표기 (UI갱신)
    */    
   public UILabel labelOwnPetCount;
   public UILabel labelOwnPetPassive;

   public UIToggle toggleVisible;


   /// <summary>
   /// The selected pet's TID, set only by OnItemSelectionChanged, which runs from the scroll event
   /// or SetDataSource.
   /// </summary>
   int m_petTID;

   //
   // Unity Events
   //

   // 외부 표시 여부
   public void OnToggleVisible(UIToggle sender)
   {
      // Unknown or unowned pets are logged and left unchanged.
      var playerPet = GameApp.User.FindPlayerPet(m_petTID);
      if (playerPet == null)
      {
         Lw.Warning("사용자 팻을 찾을 수 없음. (Tid: {0})", m_petTID);
         return;
      }

      if (playerPet.IsOwned == false)
      {
         Lw.Warning("소유하지 않은 팻을 Visible On/Off 할 수 없음. (Tid: {0})", m_petTID);
         return;
      }

      // Turning a pet on while 8 or more are already visible first hides the first pet in the list
      // and names it in a notice shown for 3.5 seconds.
      if (playerPet.Visible != sender.value)
      {
         if(sender.value)
         {
            var list = GameApp.User.GetOwningOuterVisiblePets();

            if (list.Length >= 8)
            {
               var inactivePet = list.First();
               inactivePet.Visible = false;
               GameNotice.Show(string.Format(Localization.Get("TEXT_FORMAT_AUTO_HIDE_PET"), 8, TypeID.GetItemName(inactivePet.TID)), 3.5f);
            }
         }

         playerPet.Visible = sender.value;
      }
   }

   /// <summary>
   /// The toggle writes AbilityOff only for pets with AUTO_USE_FEVER_POTION; event 4611 is sent in
   /// either case.
   /// </summary>
   public void OnToggleActiveAbility(UIToggle sender)
   {
      var playerPet = GameApp.User.FindPlayerPet(m_petTID);
      if(playerPet == null)
      {
         Lw.Warning("사용자 팻을 찾을 수 없음. (Tid: {0})", m_petTID);
         return;
      }

      // NOTE: 다른 액티브 어빌리티 추가 시 HasAbilityKind 중 하나인지 체크 필요

      if (playerPet.HasAbilityKind(PetAbilityKind.AUTO_USE_FEVER_POTION))
      {
         // NOTE: 토글 버튼의 value 값은 액티브 상태를 나타내는 플래그이므로, 어빌리티 꺼짐을 나타내는 플래그를 저장하기 위해 반전시킴
         playerPet.AbilityOff = !sender.value;
      }
      else
      {
         Lw.Error("지원하지 않는 어빌리티 ON/OFF, PetTid: {0}", m_petTID);
      }

      int id = 4611;
      var args = new GameEventArgs();
      args.Add("IsActive", sender.value);
      args.Add("PetTID", m_petTID);
      this.SendEvent(id, args);
   }

   /// <summary>
   /// Buys the selected pet with the cookie price from its PetData; NetWait wraps the server call
   /// and is exited before the result is checked.
   /// </summary>
   public void OnNotifyButtonBuy()
   {
      PlayerPet playerPet = GameApp.User.FindPlayerPet(m_petTID);
      if (playerPet == null)
      {
         return;
      }

      var petData = this.FindData<PetData>(m_petTID);

      NetWait.Enter(this);
      GameApp.User.ServerData.BuyItem(m_petTID, petData.PetCookie, success =>
      {
         NetWait.Exit(this);

         if (success)
         {
            // On success the pet is owned, made active and shown as in use; on failure nothing
            // changes.
            playerPet.IsOwned = true;
            GameApp.User.ServerData.AddEventQuestValue(7100004);
            GameApp.User.ActivePetTID = m_petTID;

            if (playerPet.HasAbilityKind(PetAbilityKind.AUTO_USE_FEVER_POTION))
            {
               this.activeAbility.SetActive(true);
            }

            this.PlayPetSound();

            // 버튼 갱신
            this.UpdateButton(3);
            // Forces the upload, as DlgSkinShop does after a purchase, so ownership reaches the
            // server save.
            GameApp.SaveUserDataAsync(forceUpload: true);

            DlgMessageBox.Show(Localization.Get("TEXT_BUY_SUCCESS"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE",
               NGUIText.Alignment.Center);
         }
      });
   }

   public void OnNotifyButtonUsing()
   {
      var pet = GameApp.User.FindPlayerPet(m_petTID);
      if (pet != null)
      {
         GameApp.User.ActivePetTID = m_petTID;
         pet.Visible = true; // 이미 구매한 펫은 Visible을 강제로 켜줌
         this.PlayPetSound();
         this.UpdateButton(3);
      }
   }

   public void SetDataSource(int tid)
   {
      this.OnItemSelectionChanged(tid);
   }

   void UpdatePetPassiveInfo()
   {
      int count = GameApp.User.GetOwningPetCount();
      this.labelOwnPetCount.text = count.ToString();

      // Each owned pet adds 30%; for example, 3 pets show 90.
      int percent = count * 30;
      labelOwnPetPassive.text = string.Format(Localization.Get("TEXT_FORMAT_PET_PASSIVE"), percent);
   }

   /// <summary>
   /// The scroll handler added here is removed in OnRelease, so each subscribe has a matching
   /// unsubscribe.
   /// </summary>
   protected override void OnInit()
   {
      UpdatePetPassiveInfo();
      this.AddEventListener(4003, this.HandleCashUpdated);
      this.AddEventListener(4701, this.HandleLocaleChanged);
      this.AddEventListener(4606, this.HandlePetAdded);
      scroll.OnItemSelectionChanged += OnItemSelectionChanged;
   }

   protected override void OnRelease()
   {
      scroll.OnItemSelectionChanged -= OnItemSelectionChanged;
   }

   /// <summary>
   /// 터치된 펫 정보를 표기해주는 함수.
   /// </summary>
   void OnItemSelectionChanged(int petTID)
   {
      // The TID is stored even when no player pet matches, and the method then returns with the
      // panels left unchanged.
      m_petTID = petTID;
      var playerPet = GameApp.User.FindPlayerPet(m_petTID);
      if (playerPet == null)
      {
         return;
      }

      // NOTE: 소유 중이고, 사용 중인 펫이면 Visible 토글을 보여주지 않는다. 사용 중인 펫은 무조건 노출, 소유하지 않은 펫은 Visible의 토글값이 보이지 않는다 (노출)
      if (playerPet.IsOwned && playerPet.TID != GameApp.User.ActivePetTID)
      {
         // Only owned pets that are not active get the visibility toggle.
         toggleVisible.SetActive(true);
         toggleVisible.value = playerPet.Visible;
      }
      else
      {
         toggleVisible.SetActive(false);
      }

      // NOTE: 토글버튼의 value 값은 true -> ON (Active), false -> OFF 
      if (playerPet.HasAbilityKind(PetAbilityKind.AUTO_USE_FEVER_POTION) && playerPet.IsOwned)
      {
         this.activeAbility.SetActive(true);
         this.toggleActiveAbility.value = !playerPet.AbilityOff;  // 반전해줌
      }
      else
      {
         this.activeAbility.SetActive(false);
      }

      // Button state 1 is buy, 2 is use (owned but not active), 3 is in use.
      if (playerPet.IsOwned == false)//구매
      {
         this.UpdateButton(1);
      }
      else if (GameApp.User.ActivePetTID != m_petTID)//사용
      {
         this.UpdateButton(2);
      }
      else//사용중
      {
         this.UpdateButton(3);
      }

      this.SetCurrentPetInfo();
   }

   /// <summary>
   /// 펫의 이미지, 이름, 어빌리티 정보를 UI에 보여주는 함수
   /// </summary>
   void SetCurrentPetInfo()
   {
      // Stops early without data: with no pet data nothing is updated, and with no second ability
      // the ability labels keep their old text.
      PetData petData = this.FindData<PetData>(m_petTID);      
      if (petData == null)
      {
         return;
      }

      Icon.sprite2D = ResourceManager.LoadSprite(petData.Icon);
      LabelName.key = petData.NameKey;
      LabelName.value = Localization.Get(petData.NameKey);

      PetAbilityData ability2 = this.FindData<PetAbilityData>(petData.SecondAbility);
      if (ability2 == null)
      {
         return;
      }

      string formatString1 = Localization.Get("ABILITY_NAME_510000");
      string formatString2 = Localization.Get(ability2.NameKey);

      // The first ability always uses a fixed format key filled with AddFever.
      LabelAbility1.text = string.Format(formatString1, petData.AddFever.ToString());
      LabelAbility2.text = string.Format(formatString2, ability2.Params.ToString());
   }

   void UpdatePrice()
   {
      PetData data = this.FindData<PetData>(m_petTID);
      if (data == null)
      {
         return;
      }

      LabelPrice.text = ValueTypeEx.ToPriceString(data.PetCookie);

      // When cash is below the price, the price turns red and the buy button is disabled.
      if (GameApp.User.Cash < data.PetCookie)
      {
         LabelPrice.color = UIColors.Red;
         this.button.isEnabled = false;
      }
      else
      {
         LabelPrice.color = Color.white;
         this.button.isEnabled = true;
      }
   }

   /// <summary>
   /// Only types 1 to 3 change the panels, and only type 1 refreshes the price.
   /// </summary>
   void UpdateButton(int type)
   {
      switch (type)
      {
         case 1:
            buyPet.SetActive(true);
            buyPetInfo.SetActive(true);
            usingPet.SetActive(false);
            onUsePet.SetActive(false);
            UpdatePrice();
            break;
         case 2:
            buyPet.SetActive(false);
            buyPetInfo.SetActive(false);
            usingPet.SetActive(true);
            onUsePet.SetActive(false);
            break;
         case 3:
            buyPet.SetActive(false);
            buyPetInfo.SetActive(false);
            usingPet.SetActive(false);
            onUsePet.SetActive(true);
            break;
      }
   }

   void PlayPetSound()
   {
      // Sends the sound event for the active pet; other TIDs play nothing.
      switch (GameApp.User.ActivePetTID)
      {
         case 500001:
         case 500006:
            this.SendEvent(6008);
            break;
         case 500002:
            this.SendEvent(6009);
            break;
         case 500003:
            this.SendEvent(6010);
            break;
         case 500004:
         case 500101:
            this.SendEvent(6011);
            break;
         case 500005:
            this.SendEvent(6012);
            break;
      }
   }

   void HandleCashUpdated(object sender, GameEventArgs e)
   {
      this.UpdatePrice();
   }

   /// <summary>
   /// Event 4701 is the language change that DlgLanguage sends, so the pet name and ability text
   /// are reformatted.
   /// </summary>
   void HandleLocaleChanged(object sender, GameEventArgs e)
   {
      // 펫의 이미지, 이름, 어빌리티 정보를 UI에 보여줌
      this.SetCurrentPetInfo();
   }

   void HandlePetAdded(object sender, GameEventArgs e)
   {
      this.UpdatePetPassiveInfo();
   }
}
