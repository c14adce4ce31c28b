/*
 * Asks the player how to sell ores while showing the materials and counts needed for the next
 * drill level and the next cargo tier. SetDataSource reads both from data tables. The two button
 * handlers close with Result No or Yes, which the caller uses to tell the choices apart. OnClosed
 * sends UI_SELL_ALL_ORE_CLOSED after the dialog has closed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class DlgSellOres : EzDialog
{
    public UI2DSprite iconDrillMaterial1;
    public UI2DSprite iconDrillMaterial2;
    public UI2DSprite iconCargoMaterial1;
    public UI2DSprite iconCargoMaterial2;

    public UILabel labelDrillMaterialCount1;
    public UILabel labelDrillMaterialCount2;
    public UILabel labelCargoMaterialCount1;
    public UILabel labelCargoMaterialCount2;

    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgSellOres dlg = EzUI.OpenDialog<DlgSellOres>("CP_DlgOreSell", closeListener);
        dlg.SetDataSource(new Hashtable());
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        UpdateDrillMaterial();
        UpdateCargoMaterial();
    }

    /// <summary>
    /// 채굴기 소재 업데이트
    /// </summary>
    private void UpdateDrillMaterial()
    {
        // Looks up the next level: at drill level 4 the row for level 5 is loaded through
        // MakeDrillLevelTID. If there is no such row, the drill labels and icons keep their prefab
        // contents.
        int nextLevelId = TypeID.MakeDrillLevelTID(GameApp.User.Drill.Level + 1);
        var drillLevelData = FindData<DataModel.DrillLevelData>(nextLevelId);
        if (drillLevelData != null)
        {
            labelDrillMaterialCount1.text = drillLevelData.ReqMaterial1Count.ToPriceString();
            labelDrillMaterialCount2.text = drillLevelData.ReqMaterial2Count.ToPriceString();

            var material1 = FindData<DataModel.OreData>(drillLevelData.Material1);
            var material2 = FindData<DataModel.OreData>(drillLevelData.Material2);

            Lw.Debug("도구 재료 {0}, {1}", drillLevelData.Material1, drillLevelData.Material2);

            // Each icon is replaced only when its ore row exists; otherwise the previous sprite
            // stays.
            if (material1 != null)
            {
                iconDrillMaterial1.sprite2D = ResourceManager.LoadSprite(material1.Icon);
            }
            if (material2 != null)
            {
                iconDrillMaterial2.sprite2D = ResourceManager.LoadSprite(material2.Icon);
            }
        }
    }

    /// <summary>
    /// 창고 소재 업데이트
    /// </summary>
    private void UpdateCargoMaterial()
    {
        // The next cargo row is taken as the used cargo TID plus one, so this depends on cargo
        // tiers having consecutive TIDs.
        var cargoData = FindData<DataModel.CargoData>(GameApp.User.Cargo.UsedCargoTID + 1);
        if (cargoData != null)
        {
            labelCargoMaterialCount1.text = cargoData.ReqMaterial1Count.ToPriceString();
            labelCargoMaterialCount2.text = cargoData.ReqMaterial2Count.ToPriceString();

            var material1 = FindData<DataModel.OreData>(cargoData.Material1);
            var material2 = FindData<DataModel.OreData>(cargoData.Material2);

            Lw.Debug("창고 재료 {0}, {1}", cargoData.Material1, cargoData.Material2);

            if (material1 != null)
            {
                iconCargoMaterial1.sprite2D = ResourceManager.LoadSprite(material1.Icon);
            }
            if (material2 != null)
            {
                iconCargoMaterial2.sprite2D = ResourceManager.LoadSprite(material2.Icon);
            }
        }
    }

    /// <summary>
    /// 모든 광석 판매
    /// </summary>
    public void OnNotifySellAllOres()
    {
        // Selling everything is reported as Result No; the caller acts on the value after Close.
        Result = DialogResult.No;
        Close();
    }

    /// <summary>
    /// 소재 아이템 제외 모든 광석 판매
    /// </summary>
    public void OnNotifySellAllOresExceptMaterial()
    {
        // Selling everything except the materials is reported as Result Yes.
        Result = DialogResult.Yes;
        Close();
    }

    /// <summary>
    /// 창 열림 이벤트
    /// </summary>
    protected override void OnOpening()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_ON);
    }

    /// <summary>
    /// 창이 닫히는 이벤트
    /// </summary>
    protected override void OnClosing()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_OFF);
    }

    /// <summary>
    /// 창이 닫혔을 경우
    /// </summary>
    protected override void OnClosed()
    {
        // Sent after closing, so listeners can react once the dialog is gone.
        SendEvent((int)GameEventId.UI_SELL_ALL_ORE_CLOSED);
    }
}
