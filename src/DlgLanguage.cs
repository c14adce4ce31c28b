/*
 * Shows a dialog of language toggles, marks the one for the current language, and applies the
 * choice when the player turns a toggle on. Each toggle's GameObject name must equal a language
 * value, because both marking and applying compare or copy that name. A new choice is saved to
 * PlayerPrefs, sent as a OneSignal tag and broadcast as event 4701 with the previous and current
 * language. Fonts under the UIRoot are then reapplied.
 */
using System.Collections;
using DorroNo;

using Events = UnityEngine.Events;

using UnityEngine;
using HellTap.PlayFabSample;

public class DlgLanguage : DorroNo.EzDialog
{
   /// <summary>
   /// 언어를 선택하는 다이얼로그를 보여준다.
   /// </summary>
   public static void Show(Events.UnityAction<EzDialog> closeListener = null)
   {
      // The dialog is opened by its prefab name, and closeListener runs when it closes, so callers
      // can react to a change.
      DlgLanguage dlg = EzUI.OpenDialog<DlgLanguage>("CP_DlgLanguage", closeListener);
      // The table is empty because SetDataSource only reads Localization.language and ignores its
      // argument.
      dlg.SetDataSource(new Hashtable());
   }
   /// <summary>
   /// 현재 언어에 해당하는 버튼이 눌린 것으로 표현해준다.
   /// </summary>
   public override void SetDataSource(Hashtable dataSource)
   {
      // Every toggle is set explicitly, so exactly the toggles whose names match the current
      // language start on.
      UIToggle[] langBtns = GetComponentsInChildren<UIToggle>();
      for (int i = 0; i < langBtns.Length; ++i)
      {
         if (langBtns[i].name == Localization.language)
         {
            langBtns[i].value = true;
         }
         else
         {
            langBtns[i].value = false;
         }
      }
   }
   /// <summary>
   /// Toggle클릭될 시마다 호출
   /// </summary>
   public void ToggleValueChanged(UIToggle sender)
   {
      // Toggles that are turning off are ignored, so only the newly chosen language is applied.
      if (sender.value)
      {
         string prevLang = Localization.language;
         Localization.language = sender.name;
         PlayerPrefs.SetString("Language", Localization.language);
         OneSignal.SendTag("Language", Localization.language);

         int id = 4701;
         var args = new GameEventArgs();
         args.Add("PrevLang", prevLang);
         args.Add("CurrLang", Localization.language);
         this.SendEvent(id, args);

         UIRoot uiRoot = FindObjectOfType<UIRoot>();
         if(uiRoot==null)
         {
            return;
         }

         // Passing true includes inactive objects, so hidden pages also get the font for the new
         // language.
         UILocalizeText[] localizeText = uiRoot.GetComponentsInChildren<UILocalizeText>(true);
         if (localizeText != null)
         {
            foreach (var e in localizeText)
            {
               e.ApplyFont();
            }
         }
         UIStyleText[] styleText = uiRoot.GetComponentsInChildren<UIStyleText>(true);
         if (styleText != null)
         {
            foreach (var s in styleText)
            {
               s.ApplyFont();
            }
         }
        
      }
   }

   protected override void OnInit()
   {
      base.OnInit();
   }

   protected override void OnOpened()
   {
      base.OnOpened();
   }

   protected override void OnOpening()
   {
      // Opening and closing send events 6013 and 6014 in place of the base hooks.
      this.SendEvent(6013);
   }

   protected override void OnClosing()
   {
      this.SendEvent(6014);
   }
}
