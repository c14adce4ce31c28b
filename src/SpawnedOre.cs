/*
 * Displays one stored ore and reacts only to events carrying its OreSID. SetDataSource draws the
 * icon, hit-point bar, flip and tilt; Start records the resting and cargo positions and only then
 * subscribes. Hits shake the ore and update its bar, focus changes show or hide the bar, and
 * mining either flies it into the cargo while adding the gathered items or, when the cargo is
 * full, fades it away. Both mining animations end by destroying the object, and release unloads
 * its sprite.
 */
using UnityEngine;
using UnityEngine.Events;
using DorroNo;
using DataModel;
using DG.Tweening;

public class SpawnedOre : XBehaviour
{
    public UI2DSprite       Image;
    public UISlider         HpBar;

    public SID              OreSID { get; private set; }
    public int              OreTID { get; private set; }
    
    private Vector3         m_cargoPosition;
    private Vector3         m_orgPosition;

    /// <summary>
    /// Set by SetDataSource; OreSpawnManager passes a callback that shows the gathered count.
    /// </summary>
    private UnityAction<int> m_onMined;

    public void SetDataSource(PlayerOreBrick.SpawnOreData dataSource, UnityAction<int> onMined = null)
    {
        m_onMined = onMined;

        OreTID = dataSource.OreTID;
        OreSID = dataSource.OreSID;
        OreData od = FindData<OreData>(OreTID);
        Image.sprite2D = ResourceManager.LoadSprite(od.Icon);

        // 서서히 보이게.
        Image.FadeTo(new TweenArg<float>(1f, 0f, 0f, 0.5f, Ease.OutQuad, 1, null));

        // The bar starts visible only for an ore stored as focused, filled to its stored hit-point
        // ratio.
        HpBar.gameObject.SetActive(dataSource.Focused);
        HpBar.value = dataSource.CurrentHp / dataSource.MaxHp;

        // 뒤집기.
        if (dataSource.Flip)
        {
            Image.flip = UIBasicSprite.Flip.Vertically;
        }
        // 회전.
        Image.transform.Rotate(0f, 0f, dataSource.Rotation);
    }

    protected override void OnInit()
    {
    }

    protected override void OnRelease()
    {
        ResourceManager.UnloadAsset(Image.sprite2D);
        Image.sprite2D = null;
    }

    protected void Start()
    {
        m_orgPosition = transform.localPosition;

        GameObject stageCargo = GameObject.FindGameObjectWithTag("StageCargo");
        // Without a StageCargo-tagged object the listeners below are never added, so this ore then
        // ignores hits, focus changes and mining.
        if (stageCargo == null)
        {
            Log.Warning("StageCargo tagged object not found.");
            return;
        }

        m_cargoPosition = stageCargo.transform.localPosition;

        // events.
        AddEventListener((int)GameEvents.OreMined, HandleOreMinded);
        AddEventListener((int)GameEvents.OreHit, HandleOreHit);
        AddEventListener((int)GameEvents.OreFocusChanged, HandleOreFocusChanged);
    }

    public void HandleOreHit(object sender, GameEventArgs e)
    {
        SID sid = e.GetValue<SID>("OreSID");
        if (OreSID != sid)
            return;

        float maxHp = e.GetValue<float>("MaxHp");
        float currentHp = e.GetValue<float>("CurrentHp");

        HpBar.value = currentHp / maxHp;

        DoTweenHit();
    }

    private void HandleOreMinded(object sender, GameEventArgs e)
    {
        SID sid = e.GetValue<SID>("OreSID");
        if (OreSID != sid)
            return;

        if (GameApp.User.Cargo.IsFull())
        {
            DoTweenLosted();
        }
        else
        {
            // Each mined ore gives 1 plus the pet and special-unit bonuses; a pet bonus of 1 and a
            // unit bonus of 2 at level 3 make 1 + 1 + 6 = 8 items.
            int count = 1;
            count += GetPetOreBonus();
            count += GetSpecialUnitOreBonus();

            GameApp.User.AddItem(OreTID, count);
            DoTweenGathered();

            // 이벤트를 전송해 준다.
            if (m_onMined != null)
            {
                // The callback runs only when items were added, not when the cargo was full.
                m_onMined(count);
            }
        }
    }

    private void HandleOreFocusChanged(object sender, GameEventArgs e)
    {
        SID sid = e.GetValue<SID>("OreSID");
        if (OreSID != sid)
            return;

        bool focused = e.GetValue<bool>("Focused");
        // 스크린 중앙 위치에 있는 것만 HP바 보여줌.
        HpBar.gameObject.SetActive(focused);
    }

    private int GetPetOreBonus()
    {
        int ret = 0;

        PlayerPet selectedPet = GameApp.User.GetActivePlayerPet();
        if (selectedPet != null && selectedPet.IsOwned)
        {
            int petBonus = selectedPet.GetAbilityKindParamsIfExist(PetAbilityKind.ALL_ORE_MINED_BONUS);
            Lw.Debug("pet ore bonus : {0}", petBonus);
            ret += petBonus;
        }

        return ret;
    }

    private int GetSpecialUnitOreBonus()
    {
        // A missing stage, unit data or player unit, or a unit not yet exchanged, gives no bonus.
        int ret = 0;
        StageData stage = FindData<StageData>(GameApp.User.CurrentStageTID);
        if(stage == null)
        {
            return 0;
        }

        int unitTID = TypeID.MakeSpecialUnitTID(stage.SpecialUnitID);
        SpecialUnitData unitData = FindData<SpecialUnitData>(unitTID);
        if(unitData == null)
        {
            return 0;
        }

        PlayerSpecialUnit unit = GameApp.User.FindPlayerSpecialUnit(stage.SpecialUnitID);
        if(unit == null)
        {
            return 0;
        }

        if(!unit.IsExchanged)
        {
            return 0;
        }

        // The bonus is the slot's OreBonus times the unit level; if both slots name this ore, the
        // second assignment wins.
        if(unitData.OreTID1 == OreTID)
        {
            ret = unitData.OreBonus1 * unit.Level;
        }
        if(unitData.OreTID2 == OreTID)
        {
            ret = unitData.OreBonus2 * unit.Level;
        }
        Lw.Debug("special unit ore bonus : {0}", ret);
        return ret;
    }

    private void DoTweenHit()
    {
        // Completing earlier tweens first snaps a running shake to its end, so its restore
        // callback runs before the new shake starts.
        transform.DOKill(true);
        transform.DOShakePosition(0.3f, 3.0f).OnComplete(() =>
        {
            transform.localPosition = m_orgPosition;
        });
    }

    private void DoTweenGathered()
    {
        // The move, the 720-degree spin and the shrink to zero run together for 0.5 seconds; the
        // fade waits 0.25 seconds and then takes 0.25, so the ore stays opaque for the first half.
        float duration = 0.5f;

        var t1 = transform.DOLocalMove(m_cargoPosition, duration).SetEase(Ease.InBack);
        var t2 = DOTween.To((float r) => {
            transform.rotation = Quaternion.Euler(0, 0, r);
        }, 0, 720.0f, duration).SetEase(Ease.Linear);
        var t3 = transform.DOScale(Vector3.zero, duration).SetEase(Ease.InBack);
        var t4 = DOTween.To((float a) => {
            Image.alpha = a;
        }, 1.0f, 0.0f, duration * 0.5f).SetEase(Ease.InExpo).SetDelay(duration * 0.5f);

        DOTween.Sequence()
            .Append(t1).Join(t2).Join(t3).Join(t4).OnComplete(() =>
            {
                Destroy(gameObject);
            });

    }

    private void DoTweenLosted()
    {
        // Fades the image over 0.5 seconds while it rises 50 units from where it is, then destroys
        // the ore.
        Image.FadeTo(new TweenArg<float>(0f, null, 0f, 0.5f, Ease.Linear, 1, null));
        Image.transform.DOLocalMoveY(50, 0.5f).SetRelative().OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
