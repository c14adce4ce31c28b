/*
 * Shows the hero's stamina as a slider bar whose color and visibility follow game events. OnInit
 * resets stamina from hero data, seeds the bar and subscribes to stamina, auto-drill and fever
 * events. Two flags record auto drill and fever, and UpdateColor derives the bar color from them.
 * Start hides the bar while the tutorial check fails, and HandleStaminaChanged shows it again once
 * the check passes. FixedUpdate fades the bar's sprites in during auto drill or when stamina is
 * low.
 */
using DG.Tweening;
using DorroNo;
using UnityEngine;

public class StaminaBar : XBehaviour
{
    public const float kAutoFadeOutTime = 5.0f;

    public UISmoothSlider smoothSlider;
    public UISlider slider;
    public UISprite sliderSprite;

    // 캔디 파워 적용 여부
    private bool m_appliedCandyPower = false;
    // 피버 적용 여부
    private bool m_appliedFever = false;
    // 초기 슬라이더 색
    private Color sliderColor;
    // 파워업 컬러
    public Color powerUpColor = Color.yellow;

    protected override void OnInit()
    {
        // Stamina is reset to the hero level's value before the rate is read, so the bar starts
        // from that value; without hero data the current stamina is kept.
        var hero_data = FindData<DataModel.HeroData>(GameApp.User.Hero.LevelTID);
        if (hero_data != null)
        {
            GameApp.User.Hero.CurStamina = hero_data.Stamina;
        }
        
        slider.value = GameApp.User.Hero.GetStaminaRate();

        // 슬라이더 색 설정.
        sliderColor = sliderSprite.color;

        // Listeners are registered only after sliderColor has been captured, so it holds the
        // sprite's own color, which UpdateColor restores when both flags are off.
        AddEventListener(ET_STAMINA_CHANGED, HandleStaminaChanged);
        AddEventListener(ET_AUTO_DRILL_STARTED, (s, e)=>
        {
            m_appliedCandyPower = true;
            UpdateColor();
        });
        AddEventListener(ET_AUTO_DRILL_CANCELLED, (s, e)=>
        {
            m_appliedCandyPower = false;
            UpdateColor();
        });
        AddEventListener(ET_FEVER_TIME_START, (s, e)=>
        {
            m_appliedFever = true;
            UpdateColor();
        });
        AddEventListener(ET_FEVER_TIME_END, (s, e)=>
        {
            m_appliedFever = false;
            UpdateColor();
        });
    }

    protected void Start()
    {
        // 가나가 그로기상태에서 튜토리얼이 완료되지 않으면 HP바를 숨깁니다.
        if(IsClearTutorialGroggy())
        {
            return;
        }

        // Reached only when the tutorial check fails: the smooth slider is set full and the bar is
        // hidden until HandleStaminaChanged reactivates it.
        smoothSlider.SetValue(1f);
        slider.gameObject.SetActive(false);
    }

    private bool IsClearTutorialGroggy()
    {
        // Returns true when the tutorial is cleared, when no current tutorial exists, when the
        // phase category is above 7 or when the lecture category is above 21; false comes only
        // from an earlier tutorial step.
        if(GameApp.User.IsClearTutorial())
        {
            return true;
        }

        var playerTutorial = GameApp.User.GetCurrentPlayerTutorial();
        if(playerTutorial == null)
        {
            return true;
        }

        if((int)playerTutorial.GetPhaseCategory() > 7)
        {
            return true;
        }

        if((int)playerTutorial.GetLectureCategory() > 21)
        {
            return true;
        }

        return false;
    }

    private void FadeCancel()
    {
        CancelInvoke();

        var sprites = slider.GetComponentsInChildren<UISprite>();
        foreach (var sprite in sprites)
        {
            sprite.TweenCancel();
        }
    }

    private void UpdateTickFadeIn()
    {
        var sprites = slider.GetComponentsInChildren<UISprite>();
        for (var i = 0; i < sprites.Length; ++i)
        {
            // Alpha grows by 0.5 per second of fixed time. With fixedDeltaTime 0.02, each call
            // adds 0.01, so a sprite goes from 0 to 1 in about two seconds and is clamped at 1.
            var alpha = sprites[i].alpha + 0.5f * Time.fixedDeltaTime;
            sprites[i].alpha = Mathf.Clamp01(alpha);
        }
    }

    private void UpdateColor()
    {
        // 기본 색
        if (!m_appliedCandyPower && !m_appliedFever)
        {
            // Either auto drill or fever gives the power-up color; the initial color comes back
            // only when both are off.
            sliderSprite.color = sliderColor;
        }
        // 파워업 색
        else
        {
            sliderSprite.color = powerUpColor;
        }
    }

    /// <summary>
    /// During auto drill the bar fades in regardless of stamina. Otherwise it fades in only when
    /// the target rate is below 0.3, for example 0.25. Fading stops once sliderSprite reaches full
    /// alpha.
    /// </summary>
    protected void FixedUpdate()
    {
        // 캔디 파워시 항상 보여주기
        if (m_appliedCandyPower && sliderSprite.alpha < 1f)
        {
            UpdateTickFadeIn();
        }
        else
        {
            var barValue = smoothSlider.TargetValue;
            if (barValue < 0.3f && sliderSprite.alpha < 1f)
            {
                UpdateTickFadeIn();
            }
        }
    }

    private void HandleStaminaChanged(object sender, GameEventArgs e)
    {
        // 튜토리얼이 완료되지 않은 상태에서 그로기 상태가 된것으로 간주함. 튜토리얼 완료시에 스테미나바를 보여줍니다.
        if(!slider.gameObject.activeSelf && IsClearTutorialGroggy())
        {
            // Reactivates the bar hidden in Start on the first stamina change after the tutorial
            // check passes.
            slider.SetActive(true);
        }

        float staminaRate = GameApp.User.Hero.GetStaminaRate();
        // Only the smooth slider's target is set here; the plain slider value is set once, in
        // OnInit.
        smoothSlider.TargetValue = staminaRate;
    }
}
