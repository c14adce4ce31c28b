/*
 * One row of the ore list. It holds an ore TID, its count and the derived sell price (unit Price ×
 * count), and keeps the labels in step with them. SetDataSource sets the TID and count and loads
 * the icon and name. Start re-reads the count from cargo, and PLAYER_MATERIAL_CHANGED events for
 * this ore update it later. The sell button sends the TID and price, and PageOreList credits the
 * money.
 */
using DorroNo;

    public class UCPanelOre : XBehaviour
    {
        public UILabel OreCountLabel;
        public UI2DSprite OreIcon;
        public UILabel OreNameLabel;
        public UILabel SellPriceLabel;

        int m_oreCount;
        int m_oreTID;
        long m_sellPrice;

        UILocalizeText m_localeText;

        public int OreTID { get { return m_oreTID; } }
        public int OreCount { get { return m_oreCount; } }
        public long SellPrice { get { return m_sellPrice; } }

        public void OnNotifyButtonSell()
        {
            // A row with no ore sends nothing.
            if (m_oreCount > 0)
            {
                var id = (int)EventIDs.ON_TAP_ORE_SELL;
                var args = new GameEventArgs();
                
                args.Add("OreTID", m_oreTID);
                args.Add("SellPrice", m_sellPrice);
                
                SendEvent(id, args);

                // Zeroed locally right after sending; the handler uses the price in the event, not
                // this row.
                UpdateOreCount(0);
            }
        }

        public void SetDataSource(UCPanelOreParameter param)
        {
        	m_oreTID = param.OreTID;
            UpdateOreCount(param.Count);

            var ore = FindData<DataModel.OreData>(m_oreTID);
            OreIcon.sprite2D = ResourceManager.LoadSprite(ore.Icon);
            
            if (m_localeText != null)
            {
                m_localeText.UpdateKey(ore.NameKey);
            }
            else
            {
                OreNameLabel.text = Localization.Get(ore.NameKey, true);
            }
        }

        protected override void OnInit()
        {
            m_localeText = OreNameLabel.GetComponent<UILocalizeText>();

            AddEventListener((int)EventIDs.PLAYER_MATERIAL_CHANGED, HandleOreUpdated);
        }

        protected void Start()
        {
        	var count = GameApp.User.Cargo.GetOresCountByTID(m_oreTID);
        	UpdateOreCount(count);
        }

        void HandleOreUpdated(object sender, GameEventArgs e)
        {
        	var oreTID = e.GetValue<int>("OreTID");
        	var count = e.GetValue<int>("Count");

        	if (oreTID == m_oreTID)
        	{
	        	UpdateOreCount(count);
        	}
        }

        public void UpdateOreCount(int count)
        {
        	var oreData = FindData<DataModel.OreData>(m_oreTID);
        	
            m_oreCount = count;
            // Both factors are widened to long before multiplying, so a total such as 50,000 ×
            // 100,000 = 5,000,000,000, beyond int, is kept.
            m_sellPrice = (long)oreData.Price * (long)count;

            OreCountLabel.text = count.ToPriceString();
            SellPriceLabel.text = m_sellPrice.ToPriceString();
        }

        public long UpdateOreCountExceptMaterial(int exceptCount)
        {
        	var oreData = FindData<DataModel.OreData>(m_oreTID);
        	
            // Example: count 50 with 30 excepted gives sellCount 20. The row keeps 30 and the
            // price of 30 units, and the price of 20 units is returned.
            var sellCount = m_oreCount - exceptCount;
            m_oreCount = exceptCount;
            m_sellPrice = (long)oreData.Price * (long)exceptCount;

            OreCountLabel.text = m_oreCount.ToPriceString();
            SellPriceLabel.text = m_sellPrice.ToPriceString();

            long sellCost = (long)sellCount * (long)oreData.Price;

            Lw.Debug("업그레이드 재료를 제외한 광석 개수 업데이트 성공,  잔여 : {0}, {1} / 판매 : {2}, {3}",
            	m_oreCount, m_sellPrice, sellCount, sellCost);

            return sellCost;
        }
	}

    public class UCPanelOreParameter
    {
        public int Count;
        public int OreTID;
    }
