/*
 * Horizontal carousel of puzzle items, one per stage the player may see. OnInit hooks the centring
 * callback and the arrow buttons and reads the grid cell width. SetDataSource then builds the
 * items from the stage table and jumps to the selected one. When a new child is centred, by drag
 * or by arrow, SelectedIndex is updated, OnItemSelectionChanged is raised with the stage TID, and
 * the arrows are refreshed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DorroNo;
using DataModel;

public sealed class UCScrollPuzzle : XBehaviour {
    #region Field
    public UIButton moveLeft;
    public UIButton moveRight;

    private UICenterOnChild m_centerChild;
    private float m_cellWidth;

    private List<UCPuzzleItem> m_items = new List<UCPuzzleItem>();
    #endregion

    #region Property
    public int SelectedIndex { get; private set; }

    public int IndexLast
    {
        get
        {
            return m_items.Count - 1;
        }
    }
    public UCPuzzleItem SelectedItem
    {
        get
        {
            if (SelectedIndex < 0 || SelectedIndex > IndexLast)
            {
                return null;
            }
            return m_items[SelectedIndex];
        }
    }
    #endregion

    #region Event
    /// <summary>
    /// Starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public event Action<int> OnItemSelectionChanged = _ => { };
    #endregion

    #region Override
    protected override void OnInit()
    {
        m_centerChild = GetComponent<UICenterOnChild>();
        m_centerChild.onCenter = OnCenterChild;
        // -1 means no selection; CreateItems falls back only if no listed stage matched.
        SelectedIndex = -1;

        UIGrid grid = GetComponent<UIGrid>();
        m_cellWidth = grid.cellWidth;

        moveLeft.onClick.Add(new EventDelegate(this, "MoveLeft"));
        moveRight.onClick.Add(new EventDelegate(this, "MoveRight"));

        // No items exist yet, so both arrows start hidden until a centring callback refreshes
        // them.
        UpdateMoveButtonState();
    }
    #endregion

    #region Method
    public void SetDataSource()
    {
        CreateItems();
        InitSelectedItem();
    }


    private void CreateItems()
    {
        int curStageTID = GameApp.User.CurrentStageTID;
        int nextStageTID = curStageTID + 1;
        // 400013 is the last stage handled, so the next stage is clamped to it.
        if (nextStageTID > 400013)
        {
            nextStageTID = 400013;
        }

        PlayerStage maxStage = GameApp.User.GetMaxPlayerStage();
        int maxStageTID = maxStage.TID;


        StageData[] datas = ServiceBase<DataService>.Instance
             .GetValues<StageData>();

        for (int i = 0; i < datas.Length; ++i)
        {
            int stageTID = datas[i].TID;

            // When the furthest stage reached is below the next stage, stages up to the next one
            // are listed and the next one is selected. With current 400003 and max 400003, stages
            // up to 400004 are listed and 400004 is selected.
            if (maxStageTID < nextStageTID)
            {
                if(nextStageTID == stageTID)
                {
                    SelectedIndex = i;
                }
                else if(nextStageTID < stageTID)
                {
                    continue;
                }
            }
            else
            {
                // Otherwise the current stage is selected, and stages up to one past the max are
                // listed. With current 400002 and max 400005, stages up to 400006 get items and
                // 400002 is selected.
                if(curStageTID == stageTID)
                {
                    SelectedIndex = i;
                }
                else if(maxStageTID + 1 < stageTID)
                {
                    continue;
                }
            }

            CreateItem(stageTID);
        }
        if (SelectedIndex == -1)
        {
            // The fallback picks the second item when there are two or more, else index 0, which
            // with no items leaves SelectedItem null.
            SelectedIndex = (m_items.Count <= 1) ? 0 : 1;
        }
    }

    private void CreateItem(int stageTID)
    {
        GameObject item =
            ResourceManager.Instantiate("UC_PuzzleItem", transform);
        UCPuzzleItem puzzleItem = item.GetComponent<UCPuzzleItem>();

        puzzleItem.SetDataSource(stageTID);
        m_items.Add(puzzleItem);
    }


    private void InitSelectedItem()
    {
        Vector3 targetPos = Vector3.zero;

        // Shifts the grid so the selected cell sits at the origin. Index 2 with a 200-wide cell
        // gives x = -400.
        targetPos -= new Vector3(SelectedIndex * m_cellWidth, 0);

        transform.localPosition = targetPos;

        if(SelectedItem != null)
        {
            OnItemSelectionChanged(SelectedItem.TID);
        }
    }

    private void OnCenterChild(GameObject child)
    {

        UCPuzzleItem puzzleItem = child.GetComponent<UCPuzzleItem>();
        // Ignored while nothing is selected, for example before any item exists.
        if(SelectedItem == null)
        {
            return;
        }

        if(puzzleItem == null)
        {
            return;
        }

        // Centring the item already selected changes nothing and raises no event.
        if (puzzleItem.TID != SelectedItem.TID)
        {
            for (int i = 0; i < m_items.Count; ++i)
            {
                if (m_items[i].TID == puzzleItem.TID)
                {
                    SelectedIndex = i;
                    OnItemSelectionChanged(puzzleItem.TID);
                    UpdateMoveButtonState();
                    break;
                }
            }
        }
    }

    private void UpdateMoveButtonState()
    {
        // The right arrow shows only when an item lies to the right, and the left only when one
        // lies to the left. With one item both are hidden.
        if (SelectedIndex < IndexLast && m_items.Count > 1)
        {
            moveRight.SetActive(true);
        }
        else
        {
            moveRight.SetActive(false);
        }

        if (SelectedIndex > 0 && m_items.Count > 1)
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

        // Only asks for centring. SelectedIndex changes later in OnCenterChild, which also
        // refreshes the arrows.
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
        if(m_items[targetIndex] == null)
        {
            return;
        }

        Transform targetTransform = m_items[targetIndex].transform;

        m_centerChild.CenterOn(targetTransform);
    }

    #endregion
}
