/*
 * Runs the fever gauge: screen taps and the active pet's passive rate fill a slider, which drains
 * a second after the last input unless a pet is active, and reaching the top or using a fever
 * potion starts a timed fever. Remaining fever is held in m_timeValue as multiples of 30 seconds
 * and written to PlayerPrefs each step so Start can resume it. The countdown pauses while the hero
 * rests or is groggy, or the stage is fully dug. A pet with the auto-use ability counts down and
 * then raises the same potion event a tap would, and FeverBegan and FeverEnded tell other
 * components when fever starts and stops.
 */
using System.Collections;
using UnityEngine;
using DorroNo;

public class FeverController : XBehaviour
{
    /// <summary>
    /// Subtracted once per second by CoReduceTapAcceleration, so a full gauge of 1.0 drains in 25
    /// seconds.
    /// </summary>
    public const float ReduceFeverValue = 0.04f;
    public const float FeverMax = 1.0f;
    /// <summary>
    /// Added per touch; with no pet, 400 touches fill an empty gauge.
    /// </summary>
    public const float TapFeverAddValue = 0.0025f;
    public const float kTapFeverTime = 30.0f;
    public const float kSpeechBubleFeverTime = 15.0f;
    /// <summary>
    /// Seconds of fever per unit of m_timeValue; every CoFever call in this class uses this length.
    /// </summary>
    public const float kFeverPotionTime = 30.0f;

    public UISmoothSlider FeverSlider;

    public GameObject FeverTimer;

    public GameObject AutoBubble;
    public UISprite feverIcon;

    public UILabel FeverTimeLabel;
    public UILabel AutoTimeLabel;

    /// <summary>
    /// Remaining fever in units of kFeverPotionTime: 1.0 is 30 seconds, and each potion used during
    /// fever adds 1.0. Mirrored to the ContinuousUsePotionValue pref.
    /// </summary>
    private float m_timeValue;

    /// <summary>
    /// Fraction of the auto-use wait still left, from 1 down to 0.
    /// </summary>
    public float AutoLastValue;

    public bool IsFever { get; private set; }

    public float FeverSliderValue
    {
        get
        {
            return FeverSlider.TargetValue;
        }
        // Writes are dropped once the stage is fully dug, so the gauge freezes there.
        private set
        {
            if (!GameApp.User.IsStageDiggingComplete())
            {
                FeverSlider.TargetValue = value;
            }
        }
    }

    private float m_petAddFeverValue;

    private bool m_isRestHero;

    /// <summary>
    /// Last known potion count, used to detect the change between none and some.
    /// </summary>
    private int m_feverPotionCount;

    private Coroutine m_feverCoroution;
    private Coroutine m_reduceCoroution;
    private Coroutine m_autoCoroution; 

    protected override void OnInit()
    {
        AutoLastValue = 1.0f;
        m_feverPotionCount = GameApp.User.UseItem.FeverPotionCount;

        FeverTimer.SetActive(false);

        UpdatePetFeverAddValue(GameApp.User.ActivePetTID);
    }

    protected void Start()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart += OnTouchStart;

        // A value above 0 means a fever was running when the pref was last written, so it resumes
        // with the saved remaining time.
        m_timeValue = PlayerPrefs.GetFloat("ContinuousUsePotionValue", 0f);

        if (m_timeValue > 0f)
        {
            PerformNextFrame(() =>
            {
                StartCoroutine(CoFever(kFeverPotionTime));
            });
        }

        AddEventListener((int)GameEvents.ItemUseCountChanged, HandleUseItemCountChanged);
        AddEventListener((int)GameEvents.ActivePetChanged, HandleActivePetChanged);
        AddEventListener((int)GameEvents.PetAbilityToggleChanged, HandlePetAbilityToggleChanged);

        AddEventListener((int)GameEvents.TapUseFeverPotion, HandleTapUseFeverPotion);
    
        AddEventListener((int)GameEvents.StartRest, (s, e) =>
        {
            m_isRestHero = true;
        });
        AddEventListener((int)GameEvents.EndRest, (s, e) =>
        {
            m_isRestHero = false;
        });

        UpdateAuto();
    }

    protected override void OnRelease()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart -= OnTouchStart;
    }

    /// <summary>
    /// Runs at the fixed timestep, so the pet fills the gauge at a steady rate per second.
    /// </summary>
    protected void FixedUpdate()
    {
        if (IsFever) return;

        if (m_petAddFeverValue > 0f)
        {
            AddFeverValue(m_petAddFeverValue);
        }
    }

    private void StopCoroutinesIfExist()
    {
        if (m_feverCoroution != null)
        {
            StopCoroutine(m_feverCoroution);
        }
        if (m_reduceCoroution != null)
        {
            StopCoroutine(m_reduceCoroution);
        }
        if (m_autoCoroution != null)
        {
            StopCoroutine(m_autoCoroution);
            UpdateAutoTimeLabel(0.0f);
        }
    }

    private void HandleTapUseFeverPotion(object sender, GameEventArgs e)
    {
        if (!GameApp.User.IsClearTutorial())
        {
            GameNotice.Show(Localization.Get("SYS_ERR_USE_ITEM_IN_TUTORIAL"));
            return;
        }
        if (GameApp.User.IsStageDiggingComplete())
        {
            GameNotice.Show(Localization.Get("SYS_ERR_USE_ITEM_AT_MAX_DEPTH"));
            return;
        }

        if (GameApp.User.UseItem.FeverPotionCount <= 0)
        {
            OpenShop();
            return;
        }

        // Caps stacking: a potion is refused once 19 or more units (570 seconds) remain.
        if (m_timeValue >= 19f)
        {
            GameNotice.Show(Localization.Get("INFO_MAX_ITEM_CONTINUOUS_USED"));
            return;
        }

        GameApp.User.UseItem.Use(TypeID.TID_FEVER_POTION);
        // Each potion also restores 10% of max stamina, e.g. 20 for a max of 200.
        GameApp.User.Hero.CurStamina += GameApp.User.Hero.MaxStamina * 0.1f;

        // During fever the potion adds one unit (30 seconds) and floats "30" over the timer;
        // otherwise a fresh one-unit fever starts, after any drain or auto countdown is stopped.
        if (IsFever)
        {
            m_timeValue += 1f;
            SCT.Generate(FeverTimeLabel.transform, 30, 0.5f, SCTMotion.Fade_Upward);
        }
        else
        {
            m_timeValue = 1f;

            StopCoroutinesIfExist();

            m_feverCoroution = StartCoroutine(CoFever(kFeverPotionTime));
        }

        PlayerPrefs.SetFloat("ContinuousUsePotionValue", m_timeValue);
    }

    private void HandlePetAbilityToggleChanged(object sender, GameEventArgs e)
    {
        UpdateAuto();
    }

    private void HandleActivePetChanged(object sender, GameEventArgs e)
    {
        int petTID = e.GetValue<int>("PetTID");

        UpdateAuto();
        UpdatePetFeverAddValue(petTID);
    }

    private void HandleUseItemCountChanged(object sender, GameEventArgs e)
    {
        int itemTID = e.GetValue<int>("ItemTID");

        if (itemTID != TypeID.TID_FEVER_POTION) return;

        int count = e.GetValue<int>("Count");

        // UpdateAuto runs only when the count crosses between zero and positive, so using one of
        // several potions does not restart the auto countdown.
        if (m_feverPotionCount < 1 && count > 0)
        {
            m_feverPotionCount = count;
            UpdateAuto();
        }
        else if(m_feverPotionCount > 0 && count < 1)
        {
            m_feverPotionCount = count;
            UpdateAuto();
        }
        else
        {
            m_feverPotionCount = count;
        }
    }

    private void OpenShop()
    {
        DlgMessageBox.Show(Localization.Get("NOTICE_SHOP_SHORTCUT"), MessageBoxType.YesNo, (self) =>
        {
            if (self.Result != EzDialog.DialogResult.Yes) return;

            SendEvent((int)GameEvents.OpenShop, new GameEventArgs { { "Category", "Item" } });
        });
    }

    /// <summary>
    /// Each call restarts the drain, so the gauge starts falling only a second after the last
    /// input; reaching FeverMax instead starts a one-unit fever with the stamina bonus.
    /// </summary>
    public void AddFeverValue(float value)
    {
        if (IsFever) return;

        FeverSliderValue += value;

        if (m_feverCoroution != null)
        {
            StopCoroutine(m_feverCoroution);
        }
        if (m_reduceCoroution != null)
        {
            StopCoroutine(m_reduceCoroution);
        }

        if (FeverSliderValue >= FeverMax)
        {
            GameApp.User.Hero.CurStamina += GameApp.User.Hero.MaxStamina * 0.1f;

            m_timeValue = 1f;

            PlayerPrefs.SetFloat("ContinuousUsePotionValue", m_timeValue);
            m_feverCoroution = StartCoroutine(CoFever(kFeverPotionTime));

            if (m_autoCoroution != null)
            {
                StopCoroutine(m_autoCoroution);
                UpdateAutoTimeLabel(0.0f);
            }
        }
        else
        {
            m_reduceCoroution = StartCoroutine(CoReduceTapAcceleration());
        }
    }

    private void OnTouchStart(HedgehogTeam.EasyTouch.Gesture g)
    {
        // Touches that begin with more than three fingers down add nothing.
        if (g.touchCount > 3) return;

        AddFeverValue(TapFeverAddValue);
    }

    /// <summary>
    /// The auto-use ability must be owned, switched on and have a positive parameter, which is the
    /// wait in seconds.
    /// </summary>
    private void UpdateAuto()
    {
        if (feverIcon == null) return;

        PlayerPet playerPet = GameApp.User.GetActivePlayerPet();

        if (playerPet != null 
            && playerPet.IsOwned
            && playerPet.HasAbilityKind(PetAbilityKind.AUTO_USE_FEVER_POTION)
            && !playerPet.AbilityOff)
        {
            int value = playerPet.GetAbilityKindParams();

            if (value > 0)
            {
                feverIcon.spriteName = "icon_fever_monkey";

                if (m_autoCoroution != null)
                {
                    StopCoroutine(m_autoCoroution);
                    m_autoCoroution = null;
                }

                AutoBubble.SetActive(true);

                // Without potions the bubble shows 0.0 and no countdown runs; during fever the
                // countdown waits until CoFever ends and calls this again.
                if (m_feverPotionCount < 1)
                {
                    UpdateAutoTimeLabel(0.0f);
                }
                else if (!IsFever)
                {
                    AutoLastValue = 1.0f;
                    m_autoCoroution = StartCoroutine(CoAutoWaiting(value));
                }
                return;
            }
        }

        // Any other case reverts to the plain icon; the bubble is hidden only when a countdown was
        // running.
        feverIcon.spriteName = "icon_shop_fever_01";

        UpdateAutoTimeLabel(0f);

        if (m_autoCoroution != null)
        {
            AutoBubble.SetActive(false);
            StopCoroutine(m_autoCoroution);
            m_autoCoroution = null;
        }
    }

    private void UpdatePetFeverAddValue(int petTID)
    {
        m_petAddFeverValue = 0f;

        var petData = FindData<DataModel.PetData>(petTID);

        if (petData != null)
        {
            // AddFever is percent per second: with AddFever 5 and a 0.02 s fixed step, each
            // FixedUpdate adds 0.001, filling the gauge in 20 seconds.
            m_petAddFeverValue = (petData.AddFever / 100.0f) * Time.fixedDeltaTime;
        }
    }

    private void UpdateFeverTimeLabel(float second)
    {
        // Above 100 seconds whole seconds are shown, e.g. 135; below, one decimal, e.g. 29.4.
        if (second > 100)
            FeverTimeLabel.text = string.Format("{0:0}", second);
        else
            FeverTimeLabel.text = string.Format("{0:0.0}", second);
    }

    private void UpdateAutoTimeLabel(float second)
    {
        AutoTimeLabel.text = string.Format("{0:0.0}", second);
    }

    private IEnumerator CoFever(float feverTime)
    {
        IsFever = true;
        FeverTimer.SetActive(true);

        SendEvent((int)CommonEvents.FeverBegan);

        // Per-step drain so one unit lasts feverTime seconds: 0.02 / 30 ≈ 0.00067.
        float reduceValue = (Time.fixedDeltaTime / feverTime);

        UpdateFeverTimeLabel(feverTime * m_timeValue);

        FeverSliderValue = FeverMax;

        do
        {
            while (m_timeValue > 0f)
            {
                bool isDiggingComplete = GameApp.User.IsStageDiggingComplete();
                bool isGroggy = GameApp.User.Hero.IsGroggy;

                if (!m_isRestHero && !isDiggingComplete && !isGroggy)
                {
                    m_timeValue -= reduceValue;

                    UpdateFeverTimeLabel(feverTime * m_timeValue);

                    PlayerPrefs.SetFloat("ContinuousUsePotionValue", m_timeValue);

                    // The slider stays full until less than one unit remains, then follows the
                    // fraction left.
                    FeverSliderValue = Mathf.Clamp(m_timeValue, 0, 1);
                }

                yield return new WaitForFixedUpdate();
            }

            // A half-second grace lets a potion used here, which adds 1 while IsFever is still
            // true, resume the loop instead of ending the fever.
            yield return new WaitForSeconds(0.5f);
        }
        while (m_timeValue > 0f);

        // Clearing the pref stops Start from resuming a finished fever.
        PlayerPrefs.SetFloat("ContinuousUsePotionValue", 0);

        IsFever = false;
        FeverTimer.SetActive(false);

        SendEvent((int)CommonEvents.FeverEnded);

        UpdateAuto();
    }

    /// <summary>
    /// Only drains with no active pet, so a pet-filled gauge never falls; ends when the gauge
    /// reaches 0.
    /// </summary>
    private IEnumerator CoReduceTapAcceleration()
    {
        while (FeverSliderValue > 0f)
        {
            yield return new WaitForSeconds(1f);

            bool isDiggingComplete = GameApp.User.IsStageDiggingComplete();

            if (!m_isRestHero && !isDiggingComplete && GameApp.User.ActivePetTID == 0)
            {
                FeverSliderValue -= ReduceFeverValue;
                FeverSliderValue = Mathf.Max(0, FeverSliderValue);
            }
        }
    }

    /// <summary>
    /// Pauses only when the stage is fully dug, then raises the same event a tap uses, so all
    /// potion checks apply.
    /// </summary>
    private IEnumerator CoAutoWaiting(float lastTime)
    {
        UpdateAutoTimeLabel(lastTime);

        float reduceValue = (Time.fixedDeltaTime / lastTime);

        while (AutoLastValue > 0f)
        {
            bool isDiggingComplete = GameApp.User.IsStageDiggingComplete();

            if (!isDiggingComplete)
            {
                AutoLastValue -= reduceValue;
                UpdateAutoTimeLabel(lastTime * AutoLastValue);
            }

            yield return new WaitForFixedUpdate();
        }

        SendEvent((int)GameEvents.TapUseFeverPotion, new GameEventArgs { { "IsAuto", true } });
    }
}
