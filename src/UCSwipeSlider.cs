/*
 * A drag-to-move control for going to the next or previous stage, chosen by isNext. Releasing the
 * slider above 0.8 fires NextStage or PrevStage, while a shorter drag is eased back to zero over
 * about 30 fixed steps in FixedUpdate. The control hides itself past the first or last stage, or
 * when the next stage is not opened. On a stage change it fades out and then resets.
 */
using DG.Tweening;
using UnityEngine;
using DorroNo;

public class UCSwipeSlider : XBehaviour {
    public bool isNext;

    public UISlider slider;
    public UIButton button;

    public UIRect background;
    private UIRect m_rect;

    private float m_deltaValue = 0;
    private float m_currentValue = 0;
    /// <summary>
    /// Number of fixed steps the slider takes to return to zero.
    /// </summary>
    private float UpdateFrame = 30f;
    
    public void OnButtonClick() {
        // The checks test for exactly 0 and 1, so a tap during a running fade does nothing.
        if(background.alpha == 0) {
            background.FadeIn(0.2f, Ease.Linear);
        }else if(background.alpha == 1)
        {
            background.FadeOut(0.2f, Ease.Linear);
        }
    }

    public void OnSliderValueChanged() {
        if(background.alpha == 0 && slider.value > 0) {
            background.FadeIn(0.2f, Ease.Linear);
        }
    }

    protected override void OnInit() {
        m_rect = GetComponent<UIRect>();

        slider.onDragFinished += OnDragFinished;

        PlayerStage currentStage = GameApp.User.GetCurrentPlayerStage();
        if(currentStage != null) {
            button.gameObject.SetActive(currentStage.IsGasBrick == false);
        }
        

        UpdateSlider();

        AddEventListener(EventId.BrickIndexChanged, HandleBrickIndexChanged);
        AddEventListener(EventId.StageChanging, HandleStageChanging);
        AddEventListener(EventId.StageChanged, HandleStageChanged);        
    }

    protected void FixedUpdate() {
        // Zero means no return is in progress.
        if(m_currentValue == 0) {
            return;
        }

        m_currentValue += m_deltaValue;

        // The last step can overshoot below zero; clamping ends the return and fades the
        // background out.
        if (m_currentValue < 0) {
            m_currentValue = 0;
            background.FadeOut(0.2f, Ease.Linear);
        }

        slider.value = m_currentValue;
    }

    #region Method
    private void UpdateSlider() {
        if (isNext) {
            // Stages from 400013 up have no next slider, and stages at or below 400001 have no
            // previous one.
            if (GameApp.User.CurrentStageTID >= 400013) {
                gameObject.SetActive(false);
            }
            else {
                // The next slider appears only when the stage one TID above is opened.
                PlayerStage nextStage = GameApp.User.FindPlayerStage(GameApp.User.CurrentStageTID + 1);
                if (nextStage.IsOpened) {
                    gameObject.SetActive(true);
                    button.GetComponent<UIRect>().alpha = 1;
                }
                else {
                    gameObject.SetActive(false);
                }
            }
        }
        else {

            if (GameApp.User.CurrentStageTID <= 400001) {
                gameObject.SetActive(false);
            }
            else {
                gameObject.SetActive(true);
                button.GetComponent<UIRect>().alpha = 1;
            }
        }

        // Undoes the fade started in HandleStageChanging and hides the background until the next
        // drag.
        m_rect.alpha = 1;
        background.alpha = 0;
    }

    private void OnDragFinished() {
        // Past 0.8 the swipe counts; all values are reset to zero before the stage event, so
        // FixedUpdate stays idle.
        if(slider.value > 0.8f) {
            background.FadeOut(0.2f, Ease.Linear);
            button.GetComponent<UIRect>().alpha = 0;
            m_currentValue = 0;
            m_deltaValue = 0f;
            slider.value = m_currentValue;
            MoveStage();
        }
        else {
            m_currentValue = slider.value;
            // Spreads the way back over UpdateFrame steps; a release at 0.5 gives -0.5/30, about
            // -0.0167 per step.
            m_deltaValue = (0 - m_currentValue) / UpdateFrame;
        }
    }

    private void MoveStage() {
        if(isNext == true) {
            SendEvent(EventId.NextStage);
        }
        else {
            SendEvent(EventId.PrevStage);
        }


    }
    #endregion

    #region Event
    private void HandleBrickIndexChanged(object sender, GameEventArgs e) {
        PlayerStage currentStage = GameApp.User.GetCurrentPlayerStage();
        if(currentStage != null) {
            button.gameObject.SetActive(currentStage.IsGasBrick == false);
        }
    }

    private void HandleStageChanging(object sender, GameEventArgs e) {
        if (m_rect != null) {
            m_rect.FadeOut(0.4f, Ease.Linear);
        }
    }

    private void HandleStageChanged(object sender, GameEventArgs e) {
        UpdateSlider();
    }
    #endregion

}
