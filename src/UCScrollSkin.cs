/*
 * Horizontal carousel of hero skins. OnInit builds one item per skin record with a positive TID,
 * leaving out package skins the hero does not own. It selects the skin in use and wires the arrows
 * and centring callback. Start then positions the grid on that item and reports it. Centring
 * another item updates SelectedIndex, raises OnItemSelectionChanged with the skin TID and
 * refreshes the arrows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorroNo;
using DataModel;

public sealed class UCScrollSkin : XBehaviour {

    #region Field
    public UIButton moveLeft;
    public UIButton moveRight;

    private UICenterOnChild m_centerChild;
    private float m_cellWidth;
    private List<UCSkinItem> m_items = new List<UCSkinItem>();
    #endregion

    #region Property
    public int SelectedIndex { get; private set; }

    public int IndexLast {
        get
        {
            return m_items.Count - 1;
        }
    }
    public UCSkinItem SelectedItem {
        get
        {
            if (SelectedIndex < 0 || SelectedIndex > IndexLast)
            {
                return null;
            }
            return m_items[SelectedIndex];
        }
    }
    #endregion Property

    #region Event
    /// <summary>
    /// Starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public event Action<int> OnItemSelectionChanged = _ => { };
    #endregion Event

    #region Override
    protected override void OnInit()
    {
        m_centerChild = GetComponent<UICenterOnChild>();
        m_centerChild.onCenter = OnCenterChild;

        // -1 marks no selection until the search below finds the skin in use.
        SelectedIndex = -1;

        UIGrid grid = GetComponent<UIGrid>();
        m_cellWidth = grid.cellWidth;

        moveLeft.onClick.Add(new EventDelegate(this, "MoveLeft"));
        moveRight.onClick.Add(new EventDelegate(this, "MoveRight"));

        // Create new items

        int usingSkinTID = GameApp.User.Hero.UsingSkinTID;

        SkinData[] datas = ServiceBase<DataService>.Instance.GetValues<SkinData>();
        for (int i = 0; i < datas.Length; ++i)
        {
            int tid = datas[i].TID;
            // Records with a TID of 0 or less get no item.
            if(tid <= 0)
            {   // UCSkinItem.TID. off 胄擊 蟾窺м棲棻!
                continue;
            }
            // Package skins appear only once the hero owns them; all other skins appear
            // regardless.
            if (datas[i].IsPackage && !GameApp.User.Hero.HasSkin(tid))
            {
                continue;
            }

            GameObject item = ResourceManager.Instantiate("UC_SkinItem", transform);
            UCSkinItem skinItem = item.GetComponent<UCSkinItem>();

            skinItem.SetDataSource(tid);

            m_items.Add(skinItem);

        }

        // The loop does not stop at a match, so with duplicate TIDs the last one is selected.
        for (int i = 0; i < m_items.Count; ++i)
        {
            if (m_items[i].TID == usingSkinTID)
            {
                SelectedIndex = i;
            }

        }
        if (SelectedIndex == -1)
        {
            // If the used skin is not listed, the second item is picked when two or more exist,
            // else index 0.
            SelectedIndex = (m_items.Count <= 1) ? 0 : 1;
        }
    }

    /// <summary>
    /// Runs in Start, after OnInit has built the items and chosen the selection.
    /// </summary>
    protected void Start()
    {
        InitSelectedItem();
    }
    #endregion Override

    #region Method
    private void InitSelectedItem()
    {
        Vector3 targetPos = Vector3.zero;

        // Index 3 with a 160-wide cell shifts the grid to x = -480, putting that cell at the
        // origin.
        targetPos -= new Vector3(SelectedIndex * m_cellWidth, 0);

        transform.localPosition = targetPos;

        if(SelectedItem != null)
        {
            OnItemSelectionChanged(SelectedItem.TID);
        }
    }

    private void OnCenterChild(GameObject child)
    {

        UCSkinItem skinItem = child.GetComponent<UCSkinItem>();
        // Centring the skin already selected raises no event.
        if (skinItem != null && skinItem.TID != SelectedItem.TID)
        {
            for (int i = 0; i < m_items.Count; ++i)
            {
                if (m_items[i].TID == skinItem.TID)
                {
                    SelectedIndex = i;
                    OnItemSelectionChanged(skinItem.TID);
                    UpdateMoveButtonState();
                    break;
                }
            }
        }
    }

    private void UpdateMoveButtonState()
    {
        // The right arrow needs an item to the right and the left arrow one to the left; with a
        // single item both hide.
        if(SelectedIndex < IndexLast && m_items.Count > 1)
        {
            moveRight.SetActive(true);
        }
        else
        {
            moveRight.SetActive(false);
        }

        if(SelectedIndex > 0 && m_items.Count > 1)
        {
            moveLeft.SetActive(true);
        }
        else
        {
            moveLeft.SetActive(false);
        }
    }

    private void MoveLeft()
    {
        if(SelectedIndex <= 0)
        {
            return;
        }

        // Only requests centring; SelectedIndex follows when OnCenterChild reports the new child.
        MoveToSelectedItem(SelectedIndex - 1);
        UpdateMoveButtonState();
    }

    private void MoveRight()
    {
        if(SelectedIndex >= IndexLast)
        {
            return;
        }

        MoveToSelectedItem(SelectedIndex +1);
        UpdateMoveButtonState();
    }



    private void MoveToSelectedItem(int targetIndex)
    {
        // The Unity object comparison also treats a destroyed item as null.
        if(m_items[targetIndex] == null)
        {
            return;
        }

        Transform targetTransform = m_items[targetIndex].transform;

        m_centerChild.CenterOn(targetTransform);
    }

    #endregion

}
