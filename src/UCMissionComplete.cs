/*
 * Shows the reward screen for a finished special-unit mission and pays that reward out.
 * SetDataSource hides every reward slot and reads the unit's mission type. It then rolls the
 * rewards into the parallel arrays m_itemID and m_itemCount and fills the slots through the
 * matching Update method. Receive later adds those same items to the user and disables the button.
 * Receive therefore depends on SetDataSource having run first, or the arrays are still null.
 */
using DataModel;
using UnityEngine;
using DorroNo;

/// <summary>
/// 誅封せ骯豕蔘 獺右 蹺殮
/// </summary>
public class UCMissionComplete : XBehaviour
{
    public UCMissionCompleteItem[] items;
    public UIButton button;

    /// <summary>
    /// Parallel to m_itemCount: entry i is the item id whose amount is m_itemCount[i].
    /// </summary>
    int[] m_itemID;
    int[] m_itemCount;

    int m_missionType;
    int m_missionTID;
    #region Method
    /// <summary>
    ///  檜ぼ 雖蛔 
    /// </summary>
    public void Receive()
    {
        // 嶸辨 嶸腎
        for (int i = 0; i < m_itemID.Length; i++)
        {
            // Pays out exactly what SetDataSource rolled, one AddItem per reward entry.
            GameApp.User.AddItem(m_itemID[i], m_itemCount[i]);
        }

        // 霤給嬪
        button.isEnabled = false;
        this.SendEvent(GameEvents.MissionSceneMasterReward);
    }

    public void SetDataSource(int unitTID, SpecialUnitMissionData dataSource)
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetActive(false);
        }


        PlayerSpecialUnit unit = GameApp.User.FindPlayerSpecialUnit(unitTID);
        m_missionType = unit.MissionType;
        m_missionTID = dataSource.TID;

        this.SendEvent(GameEvents.MissionSceneMissionComplete);


        // A mission type outside the three cases matches nothing and leaves the arrays from any
        // earlier call, or null, in place.
        MissionType type = (MissionType)unit.MissionType;
        switch(type)
        {
            case MissionType.Ore:
                {
                    DropBoxItem item1 = dataSource.OreMissionReward1.RandomPick();
                    // The int overload of Random.Range excludes its upper bound, hence the +1.
                    // With CountMin 2 and CountMax 5 the roll is one of 2, 3, 4 or 5.
                    int count1 = Random.Range(item1.CountMin, item1.CountMax + 1);

                    DropBoxItem item2 = dataSource.OreMissionReward2.RandomPick();
                    int count2 = Random.Range(item2.CountMin, item2.CountMax + 1);

                    m_itemID = new int[] { item1.ItemID, item2.ItemID };
                    m_itemCount = new int[] { count1, count2 };

                    UpdateOresUI();
                    break;
                }
            case MissionType.Star:
                {
                    int count = Random.Range(dataSource.StarMissionReward.Min,
                                             dataSource.StarMissionReward.Max + 1);
                    m_itemID = new int[] { 1004 };
                    m_itemCount = new int[] { count };

                    UpdateStarUI();
                    break;
                }
            case MissionType.Relic:
                {
                    // The exclusive upper bound makes index cover 0 through Count-1 of the relic
                    // list, so each relic is equally likely.
                    int index = Random.Range(0,
                        dataSource.ReilcMissionReward.Count);
                    int relicTid = dataSource.ReilcMissionReward[index];

                    m_itemID = new int[] { relicTid };
                    m_itemCount = new int[] { 1 };  //醞咋蹂 璽檜蝶お博擋 чⅾ摹 1偃

                    UpdateRelicUI();
                    break;
                }
        }
    }

    void UpdateStarUI()
    {
        string nameKey = m_itemID[0] + "-Name";
        string icon = TypeID.GetIconName(m_itemID[0]);

        // Star and relic rewards use only slot 2, while ore rewards fill slots 0 and 1.
        items[2].SetActive(true);
        // true selects the atlas-sprite path in the item, and the name key is the item id followed
        // by "-Name".
        items[2].SetDataSource(true, icon, nameKey, m_itemCount[0]);
        
    }

    void UpdateRelicUI()
    {
        RelicData data = this.FindData<RelicData>(m_itemID[0]);
        // Without relic data the slot stays hidden, but Receive still pays out the relic id.
        if(data == null)
        {
            Lw.Warning(" No relic Data : {0}",
                m_itemID[0]);
            return;
        }

        items[2].SetActive(true);

        items[2].SetDataSource(false, data.Icon, data.NameKey, 1);
        
    }


    void UpdateOresUI()
    {
        for(int i=0;i < m_itemID.Length; ++i)
        {
            items[i].SetActive(true);

            // The slot is shown before the lookup, so an ore id with no data leaves a visible slot
            // with whatever it last displayed.
            OreData data = this.FindData<OreData>(m_itemID[i]);
            if(data == null)
            {
                continue;
            }
            // Icon
            string iconName = data.Icon;

            items[i].SetDataSource(
                false, iconName,
                data.NameKey, m_itemCount[i]);

        }
    }

    #endregion

}
