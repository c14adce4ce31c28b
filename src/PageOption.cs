/*
 * Runs the options page: it shows a short public ID and opens the guide, sound, language and
 * web-notice dialogs. It also links or unlinks a coin-surfing account through a CoinSerfManager
 * found in the scene, switching between the linked and unlinked panels. Link and unlink calls
 * report through callbacks, which either show a message box and swap panels or show the error
 * text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System;
using System.Linq;
using System.Text;
using DorroNo;

using PlayFab.Json;
using PlayFab.ClientModels;
using PlayFab.ServerModels;
using PlayFab.DataModels;
using PlayFab;
using Newtonsoft.Json.Linq;
using PlayFab.Internal;

public class PageOption : XBehaviour
{
   public UILabel labelId;
   public GameObject layoutGlobal; // 각 화면마다 사용되는 포스텀 객체가 달라져 따로 지정해준다.   
   public UIButton communityBtnKr;
   public UIButton communityBtnGlobal;

   public UCUnlinkedCoinSerf rootUnlinked;
   public UCLinkedCoinSerf rootLinked;

   /// <summary>
   /// Found once in OnInit; Start, UnlinkCoinSerf and SubmitEmail use it without a null check,
   /// while UpdateLinkedUI and LaunchCoinSerfApp check it.
   /// </summary>
   CoinSerfManager m_coinSerf;

   //
   // Unity Events
   //
   public void OpenDlgGuide()
   {
      DlgHelp.Show();
   }

   public void OpenDlgSound()
   {
      DlgSoundMute.Show();
   }

   public void OpenDlgLanguage()
   {
      string prevLang = Localization.language;
      // The language is captured before the dialog opens, so the close listener acts only when it
      // actually changed.
      DlgLanguage.Show(delegate (EzDialog dlg)
      {
         if (prevLang != Localization.language)
         {
            this.layoutGlobal.SetActive(true);
         }
      });
   }

   public void OpenDlgHelp()
   {
      UGUIWebNotice.Show();
   }

   public void OpenInterLock()
   {
   }

   public void OpenCommunity()
   {
   }
   //
   // Unity Methods
   //
   protected override void OnInit()
   {
      // OnInit does the lookups before Start, which needs m_coinSerf to be set.
      this.labelId.text = this.GetUserPublicId();

      m_coinSerf = FindObjectOfType<CoinSerfManager>();
      this.layoutGlobal.SetActive(true);
   }

   protected void Start()
   {
      m_coinSerf.GetCoinSerfLinkStateAsync();
   }

   //
   // Internal Methods
   //
   void UpdateCommunityBtn()
   {
      string key = "DIGLAND_COMMUNITY_URL";
      string appViewUrl = Localization.Get(key);
      // The button is shown only when the localized value is non-empty and differs from the key
      // itself.
      bool value = !string.IsNullOrEmpty(appViewUrl) && (appViewUrl != key);
      this.communityBtnGlobal.gameObject.SetActive(value);
      this.RepositionGrid(this.layoutGlobal);
   }

   void UpdatePlatformIcon()
   {
      int ptype = Cookie.GetInt("LoginPlatformType", -1);

      switch ((DorroNo.External.LoginPlatform)ptype)
      {
         case DorroNo.External.LoginPlatform.Facebook: break;
         case DorroNo.External.LoginPlatform.GooglePlay: break;
         case DorroNo.External.LoginPlatform.Twitter: break;
      }
   }
   
   // 그리드 정렬 메소드
   void RepositionGrid(GameObject gridParent)
   {
      UIGrid grid = gridParent.GetComponentInChildren<UIGrid>();
      if (grid != null)
      {
         grid.Reposition();
      }
   }

   /// <summary>
   /// With no manager found, the unlinked panel is shown.
   /// </summary>
   void UpdateLinkedUI()
   {
      if (m_coinSerf != null)
      {
         var linked = m_coinSerf.IsLinked();
         if (linked)
         {
            ChangeToLinkedUI();
         }
         else
         {
            ChangeToUnlinkedUI();
         }
      }
      else
      {
         ChangeToUnlinkedUI();
      }
   }

   void ChangeToLinkedUI()
   {
      rootUnlinked.SetActive(false);
      rootLinked.SetActive(true);
      rootLinked.UpdateUI();
   }

   void ChangeToUnlinkedUI()
   {
      rootUnlinked.SetActive(true);
      rootUnlinked.UpdateUI();
      rootLinked.SetActive(false);
   }

   void UnlinkCoinSerf()
   {
      m_coinSerf.UnkinkAccountAsync((success, errstr) =>
      {
         if (success)
         {
            Func<string> getUnlinkMsgFunc = () =>
            {
               return Localization.Get("TEXT_COINSEF_UNLINKED");
            };

            DlgMessageBox.Show(getUnlinkMsgFunc(), MessageBoxType.Ok, (dlg) =>
            {
               // The panel swap is called by method name, so renaming ChangeToUnlinkedUI or
               // ChangeToLinkedUI breaks it without a compile error.
               this.Invoke("ChangeToUnlinkedUI", 0.0f);
            }, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
         }
         else
         {
            GameNotice.Show(errstr);
         }
      });
   }

   /// <summary>
   /// The unlink request is sent only if the player answers Yes to the confirmation.
   /// </summary>
   public void OnTapUnlink()
   {
      Func<string> getAskUnlinkMsgFunc = () =>
      {
         return Localization.Get("TEXT_COINSEF_UNLINK_ASK");
      };

      DlgMessageBox.Show(getAskUnlinkMsgFunc(), MessageBoxType.YesNo, (dlg) =>
      {
         if (dlg.Result == EzDialog.DialogResult.Yes)
         {
            UnlinkCoinSerf();
         }
      }, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
   }

   public void SubmitEmail(string email)
   {
      // On success a message box is shown and the linked panel appears once it closes; on failure
      // the error text goes to GameNotice.
      m_coinSerf.RequestLinkAccountAsync(email, (success, errstr) =>
      {
         if (success)
         {
            Func<string> getLinkSuccessMsgFunc = () =>
            {
               return Localization.Get("TEXT_COINSEF_LINK_SUCCESS");
            };

            DlgMessageBox.Show(getLinkSuccessMsgFunc(), MessageBoxType.Ok, (dlg) =>
            {
               this.Invoke("ChangeToLinkedUI", 0.0f);
            }, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
         }
         else
         {
            GameNotice.Show(errstr);
         }
      });
   }

   public void LaunchCoinSerfApp()
   {
      if (m_coinSerf != null)
      {
         m_coinSerf.LaunchApp();
      }
      else
      {
         Log.Warning("CoinSerfManager not found.");
      }
   }

   /// <summary>
   /// Formats the PlayFab ID into dash-separated groups of three, using a fixed placeholder when
   /// the ID is null.
   /// </summary>
   String GetUserPublicId()
   {
      String UserId = GameApp.User.PlayFabId;
      if (UserId == null)
      {
          UserId = "DEVELOPMENTS";
      }
        
      UserId = UserId.Substring(0, 12); // 앞자리 12개
      StringBuilder sb = new StringBuilder(32);

      for(int i = 0; i < UserId.Length; i++)
      {
         char c = UserId[i];
         sb.Append(c);
         // A dash follows every third character; for example, ABCDEFGHIJKL becomes
         // ABC-DEF-GHI-JKL- before the trailing dash is trimmed.
         if(i%3==2)
         {
            sb.Append('-');
         }
      }
      return sb.ToString().TrimEnd('-');
   }
}
