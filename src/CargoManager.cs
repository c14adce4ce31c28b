/*
 * Tracks whether the player can afford the next drill upgrade and the next cargo upgrade, and
 * sends a game event only when that answer flips. The UpdateMaterialFor methods copy the next
 * level's gold price and two ore requirements from the data tables into two UpgradeMaterials
 * records. The UpdateHaveMaterial methods compare those records with the user's gold and cargo
 * ores. Money and ore changes re-run only the comparisons. Drill-level and cargo changes first
 * reload the matching requirement record and then compare.
 */
using DorroNo;
using DataModel;

public class CargoManager : XBehaviour
{
    /// <summary>
    /// Requirements for the drill level after the current one, refilled by
    /// UpdateMaterialForDrillUpgrade and read by UpdateHaveMaterialForUpgradeDrill.
    /// </summary>
    private UpgradeMaterials m_drillMaterials;
    private UpgradeMaterials m_cargoMaterials;
    /// <summary>
    /// Last reported readiness; both start false, so the first check can send only a Have event,
    /// never an Exhaust event.
    /// </summary>
    private bool haveDrillMaterials;
    private bool haveCargoMaterials;

    /// <summary>
    /// Listeners are added here while Start fills the requirement records, so the records exist
    /// before any handler reads them.
    /// </summary>
    protected override void OnInit()
    {
        m_drillMaterials = new UpgradeMaterials();
        m_cargoMaterials = new UpgradeMaterials();

        AddEventListener(GameEventId.OnOreUpdated, HandleOreUpdated);
        AddEventListener(GameEventId.OnCargoUpdated, HandleCargoUpdated);
        AddEventListener(GameEventId.OnDrillLevelUpdated, HandleDrillLevelUpdated);
        AddEventListener(GameEventId.OnGameMoneyUpdated, HandleGameMoneyUpdated);
    }

    void Start()
    {
        // Both ready-to-upgrade notices are switched off whenever this component starts, before
        // readiness is recomputed.
        if (GameApp.User.IsNoticeEnabled(NoticeItem.ReadyToUpgradeCargo))
            GameApp.User.DisableNotice(NoticeItem.ReadyToUpgradeCargo);

        if (GameApp.User.IsNoticeEnabled(NoticeItem.ReadyToUpgradeDrill))
            GameApp.User.DisableNotice(NoticeItem.ReadyToUpgradeDrill);

        UpdateMaterialForDrillUpgrade();
        UpdateMaterialForCargoUpgrade();

        UpdateHaveMaterialForUpgradeDrill();
        UpdateHaveMaterialForUpgradeCargo();
    }

    private void UpdateMaterialForDrillUpgrade()
    {
        int drillID = GameApp.User.Drill.TID;
        int nextLevel = GameApp.User.Drill.Level + 1;

        // The lookup uses the next level, so a drill at level 4 reads the level-5 row; if no such
        // row exists the record is reset with Initialize instead.
        int drillLvTID = TypeID.MakeDrillLevelTID(nextLevel);
        DataModel.DrillLevelData nextDrill = FindData<DataModel.DrillLevelData>(drillLvTID);
        if (nextDrill == null)
        {
            m_drillMaterials.Initialize();
        }
        else
        {
            m_drillMaterials.goldPrice = nextDrill.Price;
            m_drillMaterials.ore1TID    = nextDrill.Material1;
            m_drillMaterials.ore2TID    = nextDrill.Material2;
            m_drillMaterials.ore1Count  = nextDrill.ReqMaterial1Count;
            m_drillMaterials.ore2Count  = nextDrill.ReqMaterial2Count;
        }
    }

    private void UpdateMaterialForCargoUpgrade()
    {
        // The next cargo is taken to be the current cargo TID plus one; if no CargoData has that
        // TID the record is reset instead.
        int nextCargoTID = GameApp.User.Cargo.UsedCargoTID + 1;
        DataModel.CargoData nextCargo = FindData<DataModel.CargoData>(nextCargoTID);
        if (nextCargo == null)
        {
            m_cargoMaterials.Initialize();
        }
        else
        {
            m_cargoMaterials.goldPrice = nextCargo.UpgradePrice;
            m_cargoMaterials.ore1TID   = nextCargo.Material1;
            m_cargoMaterials.ore2TID   = nextCargo.Material2;
            m_cargoMaterials.ore1Count = nextCargo.ReqMaterial1Count;
            m_cargoMaterials.ore2Count = nextCargo.ReqMaterial2Count;
        }
    }

    //광부 업그레이드에 필요한 재료 개수를 체크
    private void UpdateHaveMaterialForUpgradeDrill()
    {
        // Starts true and every failed requirement clears it, with all checks run. A required
        // count of zero in either ore slot also counts as not ready. Example: 500 gold against a
        // price of 300, ore 1 at 12 of 10, and ore 2 at 3 of 5 gives false because of ore 2.
        bool hasAllMaterial = true;

        long goldMoney = GameApp.User.GameMoney;
        if(goldMoney < m_drillMaterials.goldPrice)
           hasAllMaterial = false;

        if(m_drillMaterials.ore1Count == 0)
            hasAllMaterial = false;
        else
        {
            int oreCount = GameApp.User.Cargo.GetOresCountByTID(m_drillMaterials.ore1TID);
            if(oreCount < m_drillMaterials.ore1Count)
                hasAllMaterial = false;
        }

        if(m_drillMaterials.ore2Count == 0)
            hasAllMaterial = false;
        else
        {
            int oreCount = GameApp.User.Cargo.GetOresCountByTID(m_drillMaterials.ore2TID);
            if(oreCount < m_drillMaterials.ore2Count)
                hasAllMaterial = false;
        }

        // Events fire only on a change of state, so repeated money or ore updates while the answer
        // stays the same send nothing.
        if (haveDrillMaterials == false && hasAllMaterial == true)
        {
            SendEvent(GameEventId.OnHaveDrillMaterials);
        }
        else if (haveDrillMaterials == true && hasAllMaterial == false)
        {
            SendEvent(GameEventId.OnExhaustDrillMaterials);
        }

        haveDrillMaterials = hasAllMaterial;
    }

    //짐통 업그레이드에 필요한 재료 개수를 체크
    private void UpdateHaveMaterialForUpgradeCargo()
    {
        // Same rules as the drill check, applied to the cargo requirements and the cargo flag.
        bool hasAllMaterial = true;

        long goldMoney = GameApp.User.GameMoney;
        if(goldMoney < m_cargoMaterials.goldPrice)
           hasAllMaterial = false;

        if(m_cargoMaterials.ore1Count == 0)
            hasAllMaterial = false;
        else
        {
            int oreCount = GameApp.User.Cargo.GetOresCountByTID(m_cargoMaterials.ore1TID);
            if(oreCount < m_cargoMaterials.ore1Count)
                hasAllMaterial = false;
        }

        if(m_cargoMaterials.ore2Count == 0)
            hasAllMaterial = false;
        else
        {
            int oreCount = GameApp.User.Cargo.GetOresCountByTID(m_cargoMaterials.ore2TID);
            if(oreCount < m_cargoMaterials.ore2Count)
                hasAllMaterial = false;
        }

        if (haveCargoMaterials == false && hasAllMaterial == true)
        {
            SendEvent(GameEventId.OnHaveCargoMaterials);
        }
        else if (haveCargoMaterials == true && hasAllMaterial == false)
        {
            SendEvent(GameEventId.OnExhaustCargoMaterials);
        }

        haveCargoMaterials = hasAllMaterial;
    }

    /// <summary>
    /// Gold affects both upgrades, so both checks run; the requirement records themselves are left
    /// unchanged.
    /// </summary>
    private void HandleGameMoneyUpdated(object sender, GameEventArgs e)
    {
        UpdateHaveMaterialForUpgradeDrill();
        UpdateHaveMaterialForUpgradeCargo();
    }

    private void HandleOreUpdated(object sender, GameEventArgs e)
    {
        UpdateHaveMaterialForUpgradeDrill();
        UpdateHaveMaterialForUpgradeCargo();
    }

    private void HandleDrillLevelUpdated(object sender, GameEventArgs e)
    {
       // The requirements are reloaded before comparing because a new drill level changes which
       // level row applies.
       UpdateMaterialForDrillUpgrade();
       UpdateHaveMaterialForUpgradeDrill();
    }

    private void HandleCargoUpdated(object sender, GameEventArgs e)
    {
        UpdateMaterialForCargoUpgrade();
        UpdateHaveMaterialForUpgradeCargo();
    }
}
