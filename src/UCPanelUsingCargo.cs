/*
 * Left panel showing the cargo in use: icon, name and a capacity bar of the current load over the
 * maximum. OnInit reads the data for UsedCargoTID, writes its MaxCapacity back into the cargo's
 * LoadingMaxSize, draws, then listens. CARGO_CHANGED reloads the maximum, icon and name, and
 * CARGO_LOADING_SIZE updates the current load; both end in UpdateCapacity. The sell-all button
 * opens DlgSellOres, whose closing PageOreList handles.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using DorroNo;

    /// <summary>
    /// 하역장 업글 왼쪽 패널(현재 창고 1레벨)
    /// </summary>
    public class UCPanelUsingCargo : XBehaviour
    {
        public UIProgressBar BarCapacity;
        public UI2DSprite CargoIcon;

        public UILabel LabelButtonSellAll;
        public UILabel LabelButtonUpgrade;
        public UILabel LabelCapacityMax;
        public UILabel LabelCapacityNow;
        public UILabel LabelCapacityOver;
        public UILocalizeText LabelCargoName;

        /// <summary>
        /// The last drawn maximum and current load, shown read-only in the inspector.
        /// </summary>
        [DorroNo.ReadOnly]
        [SerializeField]
        public int m_capacityMax;

        [DorroNo.ReadOnly]
        [SerializeField]
        public int m_capacityNow;

        public void OnNotifyOpenDlgSellingOres()
        {
            DlgSellOres.Show(null);
        }

        protected override void OnInit()
        {
            var cargo = GameApp.User.Cargo;
            var cargoData = FindData<DataModel.CargoData>(cargo.UsedCargoTID);
            m_capacityMax = cargoData.MaxCapacity;
            m_capacityNow = cargo.LoadingSize;
            // Aligns the cargo's limit with the table value for its tier when the panel opens.
            GameApp.User.Cargo.LoadingMaxSize = m_capacityMax;

            CargoIcon.sprite2D = ResourceManager.LoadSprite(cargoData.Icon);

            LabelCargoName.key = cargoData.NameKey;
            LabelCargoName.value = Localization.Get(cargoData.NameKey, true);

            UpdateCapacity();

            AddEventListener((int)EventIDs.CARGO_CHANGED, OnPropertyChanged);
            AddEventListener((int)EventIDs.CARGO_LOADING_SIZE, OnPropertyChanged);
        }
        
        void OnPropertyChanged(object sender, GameEventArgs e)
        {
            // Both events are expected to come from the PlayerCargo whose fields are read below.
            var cargo = sender as PlayerCargo;
            var id = (EventIDs)e.EventID;

            switch(id)
            {
                case EventIDs.CARGO_CHANGED:
                    {
                        var cargoData = FindData<DataModel.CargoData>(cargo.UsedCargoTID);
                        m_capacityMax = cargoData.MaxCapacity;
                        
                        CargoIcon.sprite2D = ResourceManager.LoadSprite(cargoData.Icon);

                        LabelCargoName.key = cargoData.NameKey;
                        LabelCargoName.value = Localization.Get(cargoData.NameKey, true);

                        UpdateCapacity();
                    }
                    break;
                case EventIDs.CARGO_LOADING_SIZE:
                    {
                        m_capacityNow = cargo.LoadingSize;
                        UpdateCapacity();
                    }
                    break;
            }
        }

        void UpdateCapacity()
        {
            LabelCapacityMax.text = m_capacityMax.ToPriceString();
            LabelCapacityNow.text = m_capacityNow.ToPriceString();

            // Float division. Example: 75 / 100 gives 0.75. At 120 / 100 = 1.2 the bar is clamped
            // to full and the over-capacity label shows; exactly 1.0 shows it too.
            var rate = (float)m_capacityNow / (float)m_capacityMax;
            BarCapacity.value = Mathf.Clamp01(rate);

            if (rate >= 1.0f)
            {
                // 용량초과: 문자열이 2줄을 넘으면 간격이 어긋나므로 별도 레이블을 사용
                LabelCapacityOver.gameObject.SetActive(true);
            }
            else
            {
                LabelCapacityOver.gameObject.SetActive(false);
            }
        }
	}

    public class UCPanelUsingCargoParameter
    {
        public int CargoTID { get; set; }
    }
