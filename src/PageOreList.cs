/*
 * Builds one UCPanelOre per cargo ore entry under the grid, then handles selling. A single-ore
 * sale credits the price carried by the event and empties that ore from cargo. Selling everything
 * sums the panels' prices, zeroes every panel and clears the cargo. The material-keeping sale
 * first rebuilds m_exceptOres from the requirements of the next drill level and the next cargo
 * tier. It then sells only the surplus above those reserved counts. The sell dialog's result picks
 * one of the two bulk sales.
 */
using System.Collections.Generic;
using DorroNo;

	//광물 종류에 따른 리스트
    public class PageOreList : XBehaviour
	{
        public UIGrid Grid;

        /// <summary>
        /// Panels in creation order; the bulk sales read each panel's OreCount and SellPrice, so
        /// the amount paid matches what the rows display.
        /// </summary>
        List<UCPanelOre> m_panels = new List<UCPanelOre>();

        protected override void OnInit()
        {
        	foreach (var item in GameApp.User.Cargo.CargoOres)
	        {
	            var ret = ResourceManager.Instantiate("Panel-Ore", Grid.transform);
	            var panel = ret.GetComponent<UCPanelOre>();

	            panel.SetDataSource(new UCPanelOreParameter 
	            { 
	                OreTID = item.TID,
	                Count = item.Count
	            });

	            m_panels.Add(panel);
	        }

	        // Runs once all panels are parented so the layout includes every row.
	        Grid.Reposition();

            //판매 버튼을 눌렀을 때
            AddEventListener((int)EventIDs.ON_TAP_ORE_SELL, OnTapOreSell);
            //전체 판매 버튼을 눌렀을 때
            AddEventListener((int)EventIDs.ON_TAP_SELL_ORE_ALL, OnTapSellAllOres);
            
            AddEventListener((int)EventIDs.ON_TAP_SELL_ORE_ALL_EXCEPT_MATERIAL, OnTapSellAllOresExceptMaterial);
        
            //다이얼로그가 닫힐 때
            AddEventListener((int)EventIDs.DIALOG_SELL_ALL_ORES_CLOSED, OnDlgSellAllOresClosed);
        }

        void OnTapOreSell(object sender, GameEventArgs e)
        {
        	var oreTID = e.GetValue<int>("OreTID");
        	// The panel computes this as unit price × count and zeroes its own count right after
        	// sending, so only the cargo and money are updated here.
        	var sellPrice = e.GetValue<long>("SellPrice");

            GameApp.User.GameMoney += sellPrice;
            GameApp.User.Cargo.EmptyOre(oreTID);
        }

        void OnTapSellAllOres(object sender, GameEventArgs e)
        {
            SellAllOres();
        }

        void OnTapSellAllOresExceptMaterial(object sender, GameEventArgs e)
        {
        	SellAllOresExceptUpgradeMaterial();
        }

        void OnDlgSellAllOresClosed(object sender, GameEventArgs e)
        {
            var dlg = sender as DlgSellOres;

            // Results other than Yes or No sell nothing.
            if (dlg.Result == EzDialog.DialogResult.Yes)
            {
                SellAllOresExceptUpgradeMaterial();
            }
            else if (dlg.Result == EzDialog.DialogResult.No)
            {
                SellAllOres();
            }
        }

        void SellAllOres()
        {
            long totalSellPrice = 0L;

            foreach (var item in m_panels)
            {
                // Empty rows add nothing, and their count is already zero.
                if (item.SellPrice == 0L)
                    continue;

                totalSellPrice += item.SellPrice;
                item.UpdateOreCount(0);
            }

            // Money is credited once after the loop, then the whole cargo is emptied.
            GameApp.User.GameMoney += totalSellPrice;
            GameApp.User.Cargo.EmptyOreAll();
        }

        void SellAllOresExceptUpgradeMaterial()
        {
        	// Rebuilt on every sale because the drill level and cargo tier may have changed since
        	// the last one.
        	UpdateExceptOres();
        	
        	long totalSellPrice = 0L;

        	foreach (var item in m_panels)
        	{
        		var oreTID = item.OreTID;

        		// Ores no upgrade needs are sold in full, as in SellAllOres, but emptied one ore
        		// at a time.
        		if (m_exceptOres.ContainsKey(oreTID) == false)
        		{
        			if (item.SellPrice == 0L)
		                continue;

		            totalSellPrice += item.SellPrice;
		            item.UpdateOreCount(0);

		            GameApp.User.Cargo.EmptyOre(oreTID); //소유하지 않음
        		}
        		else
        		{
        			var exceptCount = m_exceptOres[oreTID]; //제외할 수량
        			// Example: a panel holds 50 with 30 reserved, so 20 are sold, the row keeps 30
        			// and cargo loses 20. Holding 20 with 30 reserved gives -10, so nothing is
        			// sold and the row is unchanged.
        			var useCount = item.OreCount - exceptCount; //판매해야할 수량

        			if (useCount > 0)
        			{
        				// Returns the price of the sold surplus only, not the whole row.
        				totalSellPrice += item.UpdateOreCountExceptMaterial(exceptCount);
        				GameApp.User.Cargo.UseOre(oreTID, useCount);
        			}
        		}
        	}
 
            GameApp.User.GameMoney += totalSellPrice;
        }

        /// <summary>
        /// 광석 판매시 제외되어야할 재료 광석의 리스트를 갱신합니다.
        /// </summary>
        void UpdateExceptOres()
        {
        	// Cleared each call so requirements from an earlier tier don't linger.
        	m_exceptOres.Clear();

        	var nextDrillTID = TypeID.MakeDrillLevelTID(GameApp.User.Drill.Level + 1);
        	// A null result, when no row exists for the next level, skips the drill requirements.
        	var nextDrillData = FindData<DataModel.DrillLevelData>(nextDrillTID);

        	if (nextDrillData != null)
        	{
        		// Zero counts reserve nothing. Material1 can use Add directly because the table is
        		// empty here, while the later entries sum into an existing key. Example: the drill
        		// needs 10 of an ore and the cargo needs 5 of the same ore, so 15 are kept.
        		if (nextDrillData.ReqMaterial1Count != 0)
        			m_exceptOres.Add(nextDrillData.Material1, nextDrillData.ReqMaterial1Count);

        		if (nextDrillData.ReqMaterial2Count != 0)
        		{
        			if (m_exceptOres.ContainsKey(nextDrillData.Material2))
        				m_exceptOres[nextDrillData.Material2] += nextDrillData.ReqMaterial2Count;
        			else
        				m_exceptOres.Add(nextDrillData.Material2, nextDrillData.ReqMaterial2Count);
        		}
        	}

        	// The next cargo tier is the in-use TID + 1, the same rule UCPanelNextCargo uses.
        	var nextCargoData = FindData<DataModel.CargoData>(GameApp.User.Cargo.UsedCargoTID + 1);

        	if (nextCargoData != null)
        	{
        		if (nextCargoData.ReqMaterial1Count != 0)
        		{
	        		if (m_exceptOres.ContainsKey(nextCargoData.Material1))
	        			m_exceptOres[nextCargoData.Material1] += nextCargoData.ReqMaterial1Count;
	        		else
	        			m_exceptOres.Add(nextCargoData.Material1, nextCargoData.ReqMaterial1Count);
        		}

        		if (nextCargoData.ReqMaterial2Count != 0)
        		{
	        		if (m_exceptOres.ContainsKey(nextCargoData.Material2))
	        			m_exceptOres[nextCargoData.Material2] += nextCargoData.ReqMaterial2Count;
	        		else
	        			m_exceptOres.Add(nextCargoData.Material2, nextCargoData.ReqMaterial2Count);
        		}
        	}
        }

        /// <summary>
        /// Maps ore TID to the number of that ore to keep back from the sale.
        /// </summary>
        Dictionary<int, int> m_exceptOres = new Dictionary<int, int>();
	}
