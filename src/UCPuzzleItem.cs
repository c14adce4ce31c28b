/*
 * Shows one stage's picture puzzle. UpdateUI handles only stage TIDs 400001 through 400013. The
 * first stage, or a stage whose previous stage owns all nine pieces, shows the full picture; any
 * other stage shows the previous stage's owned pieces as separate textures. A piece-count event
 * for the current stage stores the new piece number, which picks the one piece drawn animated, and
 * then redraws. Release clears the textures and the owned-piece set and unloads unused assets.
 */
using System.Collections.Generic;
using UnityEngine;
using DorroNo;
using DataModel;

public sealed class UCPuzzleItem : XBehaviour {

    #region Field
    public UCPuzzlePiece[] puzzlePieces;
    public UI2DSprite spriteStage;
    public UILabel stageIndex;

    /// <summary>
    /// Piece slot from the last piece-count event. It stays 0 until one arrives, so slot 0 is the
    /// one treated as animated until then.
    /// </summary>
    private int m_pieceNumber;

    /// <summary>
    /// Piece slots owned, rebuilt on each UpdateUI from the previous stage's list. As a set it
    /// counts duplicates once.
    /// </summary>
    private HashSet<int> m_setOwningPiece = new HashSet<int>();
    #endregion

    #region Property
    public int TID { get; private set; }
    #endregion

    #region Override
    protected override void OnInit()
    {
        base.OnInit();
        AddEventListener(GameEvents.StagePuzzleCountChanged,
            HandlePuzzleCountChanged);
    }

    protected override void OnRelease()
    {
        base.OnRelease();

        // Clears exactly nine pieces, so puzzlePieces must hold at least nine entries.
        for (int i = 0; i < 9; i++)
        {
            puzzlePieces[i].SetTexture(null);
        }

        Resources.UnloadUnusedAssets();
        m_setOwningPiece.Clear();
    }
    #endregion

    #region Method
    public void SetDataSource(int stageTID)
    {
        TID = stageTID;
        UpdateUI();
    }

    private void UpdateUI()
    {
        m_setOwningPiece.Clear();

        // Out-of-range ids return before any change, leaving whatever was shown before.
        if(TID < 400001)
        {
            return;
        }
        if(TID > 400013)
        {
            return;
        }

        // 窃寞 痘
        PlayerStage playerStage = GameApp.User.FindPlayerStage(TID);
        if(playerStage != null)
        {
            stageIndex.text = "STAGE. " + playerStage.GetStageIndex();
        }
        // 檜瞪 痘
        playerStage = GameApp.User.FindPlayerStage(TID - 1);

        // Stage 400001 always shows the full image. Stage 400005, for example, shows it only when
        // stage 400004 owns 9 pieces.
        if(TID == 400001)
        {
            UpdateStageSprite();
        }
        else if(playerStage != null && playerStage.OwningPuzzlePieces.Length == 9)
        {
            UpdateStageSprite();
        }
        else
        {
            UpdateStagePuzzle();
        }
    }

    private void UpdateStageSprite()
    {
        for (int i = 0; i < puzzlePieces.Length; ++i)
        {
            puzzlePieces[i].SetActive(false);
        }

        StageData stageData = this.FindData<StageData>(TID);

        spriteStage.SetActive(true);
        spriteStage.sprite2D = ResourceManager.LoadSprite(stageData.PuzzleImage);
    }

    private void UpdateStagePuzzle()
    {
        PlayerStage beforePlayerStage = GameApp.User.FindPlayerStage(TID - 1);

        if (beforePlayerStage != null)
        {
            for (int i = 0; i < beforePlayerStage.OwningPuzzlePieces.Length; ++i)
            {
                m_setOwningPiece.Add(beforePlayerStage.OwningPuzzlePieces[i]);
            }
        }

        StageData stageData = this.FindData<StageData>(TID);
        
        if (stageData == null)
        {
            for (int i = 0; i < 9; ++i)
            {
                puzzlePieces[i].SetTexture(null);
            }
            Resources.UnloadUnusedAssets();
            return;
        }

        for (int i = 0; i < 9;++i)
        {
            int index = i;
            int spriteID = index + 1;
            // Owned slot i loads the file numbered i+1 with two digits, so slot 0 loads
            // prefix_puzzle_piece_01.
            if (m_setOwningPiece.Contains(i))
            {
                // Retrieve Image prefixName + spriteID

                StageData sd = this.FindData<StageData>(TID);
                var imageName = string.Format("{0}_puzzle_piece_{1:00}",
                    sd.PuzzleImagePrefix, spriteID);

                // When all nine pieces are owned none is animated; otherwise only the slot equal
                // to m_pieceNumber is.
                if (m_setOwningPiece.Count == 9)
                {
                    puzzlePieces[i].SetTexture(imageName);
                }
                else
                {
                    bool isAnimated = m_pieceNumber == index;
                    puzzlePieces[i].SetTexture(imageName, isAnimated);
                }
            }
            else
            {
                puzzlePieces[i].SetTexture(null);
            }

        }
        // Runs after each redraw so textures no longer referenced can be unloaded.
        Resources.UnloadUnusedAssets();
    }

    #endregion

    #region Event Handler

    private void HandlePuzzleCountChanged(object sender, GameEventArgs e)
    {
        // Only the item for the user's current stage reacts to the event.
        if(TID != GameApp.User.CurrentStageTID)
        {
            return;
        }
        m_pieceNumber = e.GetValue<int>(GameEventArgsDefine.PieceNumber);
        UpdateUI();
    }


    #endregion
}
