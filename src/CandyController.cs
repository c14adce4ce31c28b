/*
 * Lets the player spend candy to add 10 percent of max stamina and run a countdown that can be
 * stacked. m_timeValue counts remaining uses, each worth candyTime (30 seconds), and CoCandy
 * drains it one fixed step at a time. The countdown pauses while the hero rests or stage digging
 * is complete. The value is written to PlayerPrefs on every step, so Start resumes a countdown
 * left over from an earlier session. UseCandy and StopCandy events mark when the countdown starts
 * and ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorroNo;
using DG.Tweening;

public class CandyController : XBehaviour {
	UIWidget root;
	public UILabel candyTimeLabel;
	private bool m_usingCandy = false;
	private bool m_isRestHero = false;
	/// <summary>
	/// Counted in units of candyTime, so 1.5 means 45 seconds remain.
	/// </summary>
	private float m_timeValue = 0f;    // 연속 사용에 대한 값

	protected override void OnInit()
	{
		root = GetComponent<UIWidget>();
	}

	void Start () {
		root.alpha = 0;
		m_timeValue = PlayerPrefs.GetFloat("ContinuousUseCandyValue", 0f);
		if(m_timeValue > 0f)
		{
			DOTweenEx.FadeIn(root, 0.5f, Ease.Linear);
            PerformNextFrame(() =>
            {
                StartCoroutine(CoCandy(30f));
            });
        }
		
		AddEventListener(EventID.TapUseCandy, HandleTapUseCandy);
		AddEventListener(EventID.RestHero, (s, e) => { m_isRestHero = true; });
		AddEventListener(EventID.ExitRestHero, (s, e) => { m_isRestHero = false; });
	}

	protected override void OnRelease()
	{
		
	}

	void HandleTapUseCandy(object sender, GameEventArgs e)
	{
		if (!GameApp.User.IsClearTutorial())
		{
			GameNotice.Show(Localization.Get("SYS_ERR_USE_ITEM_IN_TUTORIAL"), 2.3f);
		}
		else if (GameApp.User.IsStageDiggingComplete())
		{
			GameNotice.Show(Localization.Get("SYS_ERR_USE_ITEM_AT_MAX_DEPTH"), 2.3f);
		}
		else if (GameApp.User.UseItem.CandyCount > 0)
		{
			// With kMaxCandyContinuosUse at 20, use is refused once 19 or more units remain, so
			// the stack stays below 20 units (600 seconds).
			if (m_timeValue >= GameDefine.kMaxCandyContinuosUse - 1)
			{
				GameNotice.Show(Localization.Get("INFO_MAX_ITEM_CONTINUOUS_USED"), 2.3f);
			}
			else
			{
				GameApp.User.UseItem.Use(TypeID.TID_CANDY);

				GameApp.User.Hero.CurStamina += GameApp.User.Hero.MaxStamina * 0.1f;
				if (m_usingCandy)
				{
					// A countdown is already running, so one more unit just lengthens it.
					m_timeValue += 1;
					SCT.Generate(candyTimeLabel.transform, 30, 0.5f);
				}
				else
				{
					DOTweenEx.FadeIn(root, 0.5f, Ease.Linear);
					m_timeValue = 1;
					// A fresh start resets to one unit and stops this behaviour's coroutines, so
					// only one CoCandy loop runs.
					StopAllCoroutines();
					StartCoroutine(CoCandy(30f));
				}
				PlayerPrefs.SetFloat("ContinuousUseCandyValue", m_timeValue);
			}
		}
		else
		{
			OpenShop();
		}
	}

	private void OpenShop()
	{
		DlgMessageBox.Show(
			Localization.Get("NOTICE_SHOP_SHORTCUT"), 
			MessageBoxType.YesNo, 
			(EzDialog self) => 
			{
				var res = self.Result; 
				if (res == EzDialog.DialogResult.Yes)
				{
					var args = new GameEventArgs();
					args.Add("Category", "Item");     // 해당 탭으로 이동시킵니다
					SendEvent(EventID.ShopOpen, args);
				}
			});
	}

	private void UpdateCandyTimeLabel(float second)
	{
		// Above 100 seconds whole seconds are shown; otherwise one decimal, so 45.27 shows as
		// "45.3".
		if (second > 100)
		{
			candyTimeLabel.text = string.Format("{0:0}", second);
		}
		else
		{
			candyTimeLabel.text = string.Format("{0:0.0}", second);
		}
	}

	IEnumerator CoCandy(float candyTime)
	{
		m_usingCandy = true;
		SendEvent(EventID.UseCandy);

		// Removes one unit over candyTime seconds of fixed steps: with a fixedDeltaTime of 0.02
		// each step removes about 0.000667, and 1500 steps make 30 seconds.
		float reduceValue = Time.fixedDeltaTime / (candyTime);

		UpdateCandyTimeLabel((candyTime * m_timeValue));
		while (m_timeValue > 0f)
		{
			bool isDiggingComplete = GameApp.User.IsStageDiggingComplete();
			if(!m_isRestHero && !isDiggingComplete)
			{
				m_timeValue -= reduceValue;
				UpdateCandyTimeLabel((candyTime* m_timeValue));
				PlayerPrefs.SetFloat("ContinuousUseCandyValue", m_timeValue);
			}

			// Waiting for the fixed update keeps each step matched to fixedDeltaTime.
			yield return new WaitForFixedUpdate();
		}
		// Clearing the saved value stops Start from resuming a finished countdown.
		PlayerPrefs.SetFloat("ContinuousUseCandyValue", 0);
        m_usingCandy = false;
		SendEvent(EventID.StopCandy);		

		candyTimeLabel.text = "0.0";

        yield return DOTweenEx.FadeOut(root, 0.5f, Ease.Linear).WaitForCompletion();
	}
}
