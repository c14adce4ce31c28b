/*
 * Horizontal pet carousel. OnInit spawns a panel for each PetData row with a positive TID,
 * skipping package pets the user does not own, and picks the starting selection. Start shifts the
 * strip so that panel is centered and reports its TID through OnItemSelectionChanged.
 * UICenterOnChild callbacks keep SelectedIndex in step with the centered panel, while the arrow
 * buttons ask it to center a neighbour. Pets arriving through OnPetAdded are appended once each.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorroNo;

public class UCScrollPet : XBehaviour {

    public UIButton moveLeft;
    public UIButton moveRight;
    public UIGrid grid;

    /// <summary>
    /// Holds -1 until OnInit resolves it; SelectedItem returns null for any index outside 0 to
    /// IndexLast.
    /// </summary>
    public int SelectedIndex { get; private set; }
    public int IndexLast { get { return m_items.Count - 1; } }
    public UCPanelPet SelectedItem {
        get {
            if (SelectedIndex < 0 || SelectedIndex > IndexLast) { return null; }
            return m_items[SelectedIndex];
        }
    }

    private UICenterOnChild m_centerChild;
    private List<UCPanelPet> m_items = new List<UCPanelPet>();
    private float m_cellWidth;

    /// <summary>
    /// Starts with an empty handler so it can be invoked without a null check.
    /// </summary>
    public event Action<int> OnItemSelectionChanged = (a) => { };

    protected override void OnInit()
    {
        m_centerChild = GetComponent<UICenterOnChild>();
        m_centerChild.onCenter = OnCenterChild;

        SelectedIndex = -1;

        var gridComp = GetComponent<UIGrid>();
        m_cellWidth = gridComp.cellWidth;

        moveLeft.onClick.Add(new EventDelegate(this, "MoveLeft"));
        moveRight.onClick.Add(new EventDelegate(this, "MoveRight"));

        var activeTID = GameApp.User.ActivePetTID;
        var petList = ServiceBase<DataService>.Instance.GetValues<DataModel.PetData>();

        for (int i = 0; i < petList.Length; i++) {
            var tid = petList[i].TID;
            if (tid <= 0) { continue; }

            // Package pets are listed only when the player's record for that TID reports IsOwned.
            if (petList[i].IsPackage) {
                var playerPet = GameApp.User.FindPlayerPet(tid);
                if (!playerPet.IsOwned) { continue; }
            }
            
            AddPetPanel(tid);
        }

        for (int i = 0; i < m_items.Count; i++) {
            if (m_items[i].TID == activeTID) {
                SelectedIndex = i;
            }
        }
        
        // With no active-pet match, index 1 is picked when there are two or more panels, else 0;
        // three panels and no match give index 1.
        if (SelectedIndex == -1) {
            SelectedIndex = m_items.Count <= 1 ? 0 : 1;
        }
        
        Reposition();

        AddEventListener(GameEvent.OnPetAdded, HandlePetAdded);
    }
    
    protected void Start()
    {
        InitSelectedItem();
    }

    private void InitSelectedItem()
    {
        var center = Vector3.zero;
        // The strip is shifted left by index times cell width: index 2 with a width of 200 gives x
        // = -400.
        center -= new Vector3(SelectedIndex * m_cellWidth, 0, 0);    // m_cellWidth == itemWidth
        transform.localPosition = center;

        if (SelectedItem != null) {
            OnItemSelectionChanged(SelectedItem.TID);
        }
    }

    private void OnCenterChild(GameObject child)
    {
        var item = child.GetComponent<UCPanelPet>();
        // Reacts only when the centered panel differs from the current selection; then the index,
        // selection event and arrow states are updated.
        if (item != null && item.TID != SelectedItem.TID) {
            // Find it
            for (int i = 0; i < m_items.Count; i++) {
                if (m_items[i].TID == item.TID) {
                    SelectedIndex = i;
                    OnItemSelectionChanged(item.TID);
                    UpdateMoveButtonState();
                    break;
                }
            }
        }
    }

    private void UpdateMoveButtonState()
    {
        // Right shows unless the last item is selected, left unless the first; both stay hidden
        // with one item or none.
        if (SelectedIndex < IndexLast && m_items.Count > 1) {
            moveRight.SetActive(true);
        } else {
            moveRight.SetActive(false);
        }
        
        if (SelectedIndex > 0 && m_items.Count > 1) {
            moveLeft.SetActive(true);
        } else {
            moveLeft.SetActive(false);
        }
    }

    private void MoveLeft()
    {
        // Bounds guards keep MoveToSelectedItem within the list.
        if (SelectedIndex <= 0) { return; }
        MoveToSelectedItem(SelectedIndex - 1);
        UpdateMoveButtonState();
    }

    private void MoveRight()
    {
        if (SelectedIndex >= IndexLast) { return; }
        MoveToSelectedItem(SelectedIndex + 1);
        UpdateMoveButtonState();
    }

    private void MoveToSelectedItem(int targetIndex)
    {
        if (m_items[targetIndex] == null) { return; }
        var targetItem = m_items[targetIndex].transform;
        m_centerChild.CenterOn(targetItem);
    }

    private void HandlePetAdded(object sender, GameEventArgs e)
    {
        var petTID = e.GetValue<int>("PetTID");

        // Duplicate TIDs are ignored, so a pet never gets a second panel.
        if (!GetContainsPet(petTID)) {
            AddPetPanel(petTID);
            Reposition();
        }
    }

    private void AddPetPanel(int petTID)
    {
        var itemObject = ResourceManager.Instantiate("Panel-Pet", transform);
        var item = itemObject.GetComponent<UCPanelPet>();
        item.SetDataSource(petTID);
        m_items.Add(item);
    }

    private void Reposition()
    {
        // Setting repositionNow and calling Reposition lays out new panels at once.
        grid.repositionNow = true;
        grid.Reposition();
    }

    private bool GetContainsPet(int petTID)
    {
        for (int i = 0; i < m_items.Count; i++) {
            if (m_items[i].TID == petTID) {
                return true;
            }
        }
        return false;
    }
}
