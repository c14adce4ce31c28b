/*
 * Shows an HP bar and a countdown while the current stage's brick is a gas brick. TryEnter fills
 * the HP bar, resets the time bar, fades the widget in and then runs CoChallengeGas from the
 * brick's saved LastTime. The coroutine drains the time bar each fixed step and writes the
 * remaining seconds back to the brick; when time runs out it exits and raises 1005, and HP
 * reaching zero exits and raises 1004. The countdown freezes while m_isRestHero (5808/5809) or
 * m_paused (1010/1011) is set. Exit zeroes LastTime so the next gas brick starts fresh.
 */
using DorroNo;
using UnityEngine;
using System.Collections;
using DG.Tweening;

[RequireComponent(typeof(UIWidget))]
public class UCGasSlider : XBehaviour
{
    const float kChallengeGasTime = 30;
    
    UIWidget m_widget;

    PlayerStage m_currentStage;
    Coroutine m_coroutine;

    //최면조사 관련한 예외처리
    bool m_isRestHero;
    bool m_paused;

    public UISprite SpriteOre;
    public UISlider HpBar;
    public UISmoothSlider TimeBar;
    public UILabel LabelHp;
    public UILabel LabelTime;
    public UILabel LabelOreName;

    /// <summary>
    /// Reads the target rather than the displayed value, so the countdown loop ends exactly when
    /// the target hits zero.
    /// </summary>
    public float TimeValue { get { return TimeBar.TargetValue; } }

    public Vector3 GetThumbPosition()
    {
        return EzUI.WorldToUILocalPoint(HpBar.thumb.position);
    }

    protected override void OnInit()
    {
        m_paused = false;
        m_widget = GetComponent<UIWidget>();
        m_currentStage = GameApp.User.GetCurrentPlayerStage();
    }

    protected void Start()
    {
        //시작은 보이지 않는 상태
        m_widget.alpha = 0;

        TryEnter();

        AddEventListener(4512, HandleGasHpChanged);
        AddEventListener(4501, HandleActiveStageChanged);
        AddEventListener(1003, HandleBrickChanged);
        AddEventListener(5808, (s, e) => m_isRestHero = true);
        AddEventListener(5809, (s, e) => m_isRestHero = false);

        AddEventListener(1010, HandleEnterEventStage);
        AddEventListener(1011, HandleExitEventStage);
    }

    void HandleEnterEventStage(object sender, GameEventArgs e)
    {
        m_paused = true;
    }

    void HandleExitEventStage(object sender, GameEventArgs e)
    {
        m_paused = false;
    }

    protected void TryEnter()
    {
        if (m_currentStage.IsDiggingComplete)
        { return; }

        if (!m_currentStage.IsGasBrick)
        { return; }

        // 30초 뒤에 플레이어 HP가 지정된 수치만큼 감소된다.
        // 블록 최대 HP / 30 만큼 채우면 된다.
        // 블록이 변경될 때마다 등록되도록.

        PlayerGasBrick brick = m_currentStage.CurrentBrick as PlayerGasBrick;

        if (brick == null)
        { return; }

        // 최초 1회만 설정하는데 Bar 형태가 초기화 되지 않도록
        if (brick.LastTime.Equals(0))
        {
            brick.LastTime = kChallengeGasTime;
        }

        float currentHp = brick.CurrentHp;
        float maxHp = brick.MaxHp;
        // For example, 250 / 1000 gives a bar at 0.25.
        float hpProgress = currentHp / maxHp;

        HpBar.value = hpProgress;
        LabelHp.text = brick.CurrentHp.ToPriceString() + "/" + brick.MaxHp.ToPriceString();

        //우선 남은시간부터
        TimeBar.SetValue(1);

        // Stops any running countdown so two coroutines never drain the same bar.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }

        m_widget.TweenCancel();
        m_widget.FadeIn(0.35f).OnComplete(() =>
        {
            // The countdown only starts after the fade-in completes.
            m_coroutine = StartCoroutine(CoChallengeGas(brick.LastTime));
        });
    }

    protected void Exit()
    {
        // 종료 지점 기록.
        PlayerGasBrick brick = m_currentStage.CurrentBrick as PlayerGasBrick;
        if (brick != null)
        {
            // Cleared so a later entry on this brick starts from kChallengeGasTime.
            brick.LastTime = 0;
        }

        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }

        if (m_widget.alpha > 0)
        {
            m_widget.TweenCancel();
            m_widget.FadeOut(0.5f);
        }
    }

    IEnumerator CoChallengeGas(float lastTime)
    {
        LabelTime.text = string.Format("{0:0.0}", lastTime);

        //실행해야할 총 프레임만큼 나누어서 Time을 감소시키면
        //1초에 한번 깎이게 됨
        float reduceValue = Time.fixedDeltaTime / lastTime;
        
        while (TimeValue > 0)
        {
            //최면조사 중에는 패스
            if ((m_isRestHero == false) && (m_paused == false))
            {
                TimeBar.TargetValue -= reduceValue;

                //시간 텍스트도 동기화시켜줘야함
                float secondAndLeft = lastTime * TimeBar.TargetValue;
                LabelTime.text = string.Format("{0:0.0}", secondAndLeft);

                PlayerGasBrick brick = m_currentStage.CurrentBrick as PlayerGasBrick;
                if (brick != null)
                { brick.LastTime = secondAndLeft; }
            }
            yield return new WaitForFixedUpdate();
        }

        // A short pause before hiding, then 1005 reports that time ran out.
        yield return new WaitForSeconds(0.5f);
        Exit();

        SendEvent(1005);
    }

    void HandleGasHpChanged(object sender, GameEventArgs e)
    {
        if (!m_currentStage.IsGasBrick)
        { return; }

        PlayerGasBrick brick = m_currentStage.CurrentBrick as PlayerGasBrick;
        // A cast is assumed to succeed because IsGasBrick was checked above.
        float currentHp = brick.CurrentHp;
        float maxHp = brick.MaxHp;
        float hpProgress = currentHp / maxHp;

        HpBar.value = hpProgress;
        LabelHp.text = brick.CurrentHp.ToPriceString() + "/" + brick.MaxHp.ToPriceString();

        if (brick.CurrentHp <= 0)
        {
            // Exit stops the coroutine first, so a brick destroyed in time never raises 1005 after
            // 1004.
            Exit();
            SendEvent(1004);
        }
    }

    void HandleBrickChanged(object sender, GameEventArgs e)
    {
        TryEnter();
    }

    void HandleActiveStageChanged(object sender, GameEventArgs e)
    {
        m_currentStage = GameApp.User.GetCurrentPlayerStage();

        // Leaving a gas stage hides the slider and clears the brick's saved time.
        if (m_currentStage.IsGasBrick)
        {
            TryEnter();
        }
        else
        {
            Exit();
        }
    }
}

[System.Serializable]
public class HudCenterButton
{
    public GameObject parent;
    public UIButton button;
    public UISprite sprite;
    public UILabel label;
}
