/*
 * Fading tutorial overlay that leads the player to the cargo menu, then to either its upgrade or
 * its sell-all-ores button, depending on the lecture category. Open fades the panel in and stores
 * the category and close callback. It shows the cargo prompt, or, if the menu is already open, the
 * category's button after 0.5 s. OnNotifyOpenMenuCargo swaps the prompt for that button. A button
 * press sends its event and calls Close, which fades out and runs the callback 0.5 s later.
 * m_isFading blocks Open, Close and the buttons for 0.5 s after each fade starts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class TutorialCargo : XBehaviour
{
    public GameObject cargo;
    public GameObject upgrade;
    public GameObject sellAllOres;

    private UIPanel m_panel;

    private UnityAction m_onClosedListener;

    private int m_category;
    private bool m_isFading;
    /// <summary>
    /// Set on the first upgrade or sell press and cleared only in Start, so later presses are
    /// ignored.
    /// </summary>
    private bool m_isClicked;

    protected override void OnInit()
    {
        m_panel = GetComponent<UIPanel>();
    }

    protected void Start()
    {
        // The panel starts invisible until Open fades it in.
        m_panel.alpha = 0;
        m_isFading    = false;
        m_isClicked   = false;
    }

    public void OnNotifyOpenMenuCargo()
    {
        SendEvent(EventId.Tutorial_Cargotap_Open);
        cargo.SetActive(false);

        // Categories other than CargoUpgrade and SellOre leave all three objects hidden.
        switch (m_category)
        {
            case (int)LectureCategory.CargoUpgrade:
                upgrade.SetActive(true);
                break;

            case (int)LectureCategory.SellOre:
                sellAllOres.SetActive(true);
                break;
        }
    }

    public void OnNotifyButtonUpgrade()
    {
        if (m_isClicked || m_isFading)
        {
            return;
        }
        
        m_isClicked = true;
        SendEvent(EventId.Tutorial_Cargotap_CargoUpgrade_Click);
        Close();
    }

    public void OnNotifyButtonSellAllOre()
    {
        if (m_isClicked || m_isFading)
        {
            return;
        }
        
        m_isClicked = true;
        SendEvent(EventId.Tutorial_Cargotap_SellOre_Click);
        Close();
    }
    
    public void Open(int tutorialCategory, bool isOpendMenu, UnityAction onClosed = null)
    {
        Lw.Debug("Open, tutorial category: {0}, isFading : {1}, isOpenedMenu : {2}", (LectureCategory)tutorialCategory, m_isFading, isOpendMenu);

        // An Open during a fade is dropped, keeping the earlier category and callback.
        if (m_isFading)
        {
            return;
        }

        m_isFading = true;
        DOTweenEx.FadeIn(m_panel);
        PerformWithDelay(0.5f, () =>
        {
            m_isFading = false;
        }, 1);

        // Replaces any earlier callback, so only the latest Open's callback runs on close.
        m_onClosedListener = onClosed;
        m_category         = tutorialCategory;

        UpdateActiveItem(isOpendMenu);
    }

    private void UpdateActiveItem(bool isOpendMenu)
    {
        cargo.SetActive(false);
        upgrade.SetActive(false);
        sellAllOres.SetActive(false);

        // With the menu closed, only the cargo prompt shows; the category button waits for
        // OnNotifyOpenMenuCargo.
        if (!isOpendMenu)
        {
            cargo.SetActive(true);
            return;
        }
        
        PerformWithDelay(0.5f, () =>
        {
            // m_category is read when the delay ends, so an Open in between decides which button
            // appears.
            switch (m_category)
            {
                case (int)LectureCategory.CargoUpgrade:
                    upgrade.SetActive(true);
                    break;

                case (int)LectureCategory.SellOre:
                    sellAllOres.SetActive(true);
                    break;
            }
        }, 1);
    }

    private void Close()
    {
        // A call during a fade is ignored, so the panel stays open and the listener is not
        // called.
        if (m_isFading)
        {
            return;
        }

        m_isFading = true;
        DOTweenEx.FadeOut(m_panel);
        PerformWithDelay(0.5f, () =>
        {
            m_isFading = false;

            // The callback is optional and runs only after the fade-out delay.
            if (m_onClosedListener != null)
            {
                m_onClosedListener();
            }
        }, 1);
    }
}
