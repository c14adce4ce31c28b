/*
 * Opens the ranking reward dialog from its prefab. SetDataSource is empty, so this code adds
 * nothing to the grid.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class DlgRankingReward : EzDialog
{
    #region Exported variables
    public UIGrid grid;
    #endregion

    #region public methods
	public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        var dlg = EzUI.OpenDialog<DlgRankingReward>("CP_Ranking_Reward", closeListener);
        dlg.SetDataSource(new Hashtable());
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        
    }
    #endregion    
}
