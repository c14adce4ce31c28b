/*
 * Runs the HUD calendar button: it opens the daily bonus dialog and shows a notice mark once the
 * stored next-bonus time has passed. The button stays hidden until the tutorial is cleared. A
 * 5-second poll refreshes the mark, and m_calendarOpening blocks a second request while one is
 * pending and stops the poll from setting the mark while the dialog is open.
 */
using Mediation;
using Protocol;
using System;
using UnityEngine;
using DorroNo;

public class UCHudCalendar : XBehaviour {
    public UIButton button;
    public GameObject notice;

    /// <summary>
    /// True from the click until the bonus dialog closes or the request returns null.
    /// </summary>
    private bool m_calendarOpening = false;

    protected override void OnInit() {
        if (!GameApp.User.IsClearTutorial()) {
            AddEventListener(GameEvents.EVT_COMPLETE_TUTORIAL, HandleTutorialClear);
            this.SetActive(false);
        }

        InvokeRepeating("UpdateNoticeMark", 5f, 5f);
    }

    /// <summary>
    /// The mark is cleared first and set again only if the stored time parses to a moment earlier
    /// than the current UTC time.
    /// </summary>
    private void UpdateNoticeMark() {
        if (m_calendarOpening) {
            return;
        }

        notice.SetActive(false);

        if (PlayerPrefs.HasKey("NextDailyBonusTime")) {
            string iso = PlayerPrefs.GetString("NextDailyBonusTime", null);
            if (iso != null) {
                DateTime utc = DateTime.Parse(iso);
                if (utc < DateTime.UtcNow) {
                    notice.SetActive(true);
                }
            }
        }
    }

    protected override void OnRelease() {
        RemoveEventListeners();
    }

    /// <summary>
    /// The flag is set before the request so repeated clicks are ignored; it is cleared when the
    /// dialog closes or when no result arrives.
    /// </summary>
    public void NotifyClickButtonCalendar() {
        if (m_calendarOpening) {
            return;
        }

        m_calendarOpening = true;
        notice.SetActive(false);

        GameApp.User.ServerData.RequestDailyBonus(result => {
            if (result != null) {
                Log.Trace("QueryDailyBonus Result: {0}", result.CanRecieveBonus);
                DlgDailyBonus.Show(result, dlg => {
                    m_calendarOpening = false;
                });
            }
            else {
                m_calendarOpening = false;
            }
        });
    }

    /// <summary>
    /// Shows the button, lets an enclosing grid lay out again for the new entry, sends the effect
    /// event with the button's world position, and turns the mark on.
    /// </summary>
    private void HandleTutorialClear(object sender, GameEventArgs e) {
        this.SetActive(true);
        UIGrid grid = GetComponentInParent<UIGrid>();
        if (grid != null) {
            grid.Reposition();
        }

        const int EVT_VIEW_FX = 5801;
        GameEventArgs args = new GameEventArgs();
        args.Add("FxPos", button.transform.position);
        SendEvent(EVT_VIEW_FX, args);

        notice.SetActive(true);
    }
}
