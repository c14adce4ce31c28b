/*
 * Shows the puzzle for the stage after the current one: a nine-piece grid where owned pieces
 * display their texture, plus either a count label or a completed state chosen through a selector.
 * UpdateData rebuilds the owned-piece set from the player's stage record, then fills the
 * description and textures from the next stage's StageData. It runs on init, when a piece is
 * collected and when the active stage changes. The number carried by the collection event is kept
 * so that piece blinks on the next rebuild. Textures are cleared and unused assets unloaded on
 * release.
 */
using System.Collections.Generic;
using DataModel;
using UnityEngine;
using DorroNo;
using System.Linq;

public class PageWorld : XBehaviour
{
    public UILabel OwningCountLabel;
    public UILocalize StageInfoLocale;
    public UCPuzzlePiece[] PuzzlePieces;
    public GameObjectSelector Selector;

    /// <summary>
    /// Index of the most recently collected piece, taken from the PieceNumber event value; it keeps
    /// its last value across stage changes.
    /// </summary>
    private int m_pieceNumber;
    /// <summary>
    /// Zero-based indices of owned pieces, cleared and refilled on each UpdateData.
    /// </summary>
    private HashSet<int> m_setOwningPiece = new HashSet<int>();

    protected override void OnInit()
    {
        UpdateData(GameApp.User.CurrentStageTID);
        AddEventListener((int)GameEvents.StagePieceCollected, OnUpdateData);
        AddEventListener((int)GameEvents.ActiveStageChanged, OnActiveStageChanged);
    }

    protected override void OnRelease()
    {
        for (int i = 0; i < 9; i++)
        {
            PuzzlePieces[i].SetTexture(null, false);
        }

        Resources.UnloadUnusedAssets();
        m_setOwningPiece.Clear();
    }

    void OnDisable()
    {
    }

    private void UpdateData(int stageID)
    {
        m_setOwningPiece.Clear();

        var playerStage = GameApp.User.FindPlayerStage(stageID);
        if (playerStage != null)
        {
            for (int i = 0; i < playerStage.OwningPuzzlePieces.Length; ++i)
            {
                m_setOwningPiece.Add(playerStage.OwningPuzzlePieces[i]);
            }
        }

        // The label and selector use the raw array length: for example 4 owned pieces shows "4/9"
        // on selector index 0, while 9 or more switches to index 1 with an empty label.
        int collectedPieceCount = playerStage != null ? playerStage.OwningPuzzlePieces.Length : 0;
        if (collectedPieceCount < 9)
        {
            Selector.SelectedIndex = 0;
            OwningCountLabel.text = string.Format("{0}/9", collectedPieceCount);
        }
        else
        {
            Selector.SelectedIndex = 1;
            OwningCountLabel.text = string.Empty;
        }

        // Artwork and description come from the stage whose ID is one above stageID; if no such
        // StageData exists, the description is emptied and every piece is blanked.
        int nextStageID = stageID + 1;

        var stageData = this.FindData<DataModel.StageData>(nextStageID);
        if (stageData == null)
        {
            StageInfoLocale.key = null;
            StageInfoLocale.value = string.Empty;
            for (int i = 0; i < 9; i++)
            {
                PuzzlePieces[i].SetTexture(null, false);
            }
        }
        else
        {
            StageInfoLocale.key = stageData.DescKey;
            StageInfoLocale.value = Localization.Get(stageData.DescKey);
            for (int i = 0; i < 9; i++)
            {
                int pieceIndex = i;
                // Texture names use a 1-based two-digit piece number, so index 0 with prefix P
                // gives "P_puzzle_piece_01", while ownership is tested with the 0-based index.
                int pieceNo = pieceIndex + 1;

                if (m_setOwningPiece.Contains(i))
                {
                    string piceceTexture = string.Format("{0}_puzzle_piece_{1:00}", stageData.PuzzleImagePrefix, pieceNo);

                    // Once all nine are owned, no piece blinks; otherwise only the piece whose
                    // index equals the last collected number blinks.
                    if (m_setOwningPiece.Count == 9)
                    {
                        PuzzlePieces[i].SetTexture(piceceTexture, false);
                    }
                    else
                    {
                        bool blink = this.m_pieceNumber == pieceIndex;
                        PuzzlePieces[i].SetTexture(piceceTexture, blink);
                    }
                }
                else
                {
                    PuzzlePieces[i].SetTexture(null, false);
                }
            }
        }

        // Unloads assets that are no longer referenced after the textures above were swapped or
        // cleared.
        Resources.UnloadUnusedAssets();
    }

    private void OnActiveStageChanged(object sender, GameEventArgs e)
    {
        UpdateData(GameApp.User.CurrentStageTID);

        // ResetTexture runs on all nine pieces after UpdateData, so it acts on the textures that
        // were just set.
        for (int i = 0; i < 9; i++)
        {
            PuzzlePieces[i].ResetTexture();
        }
    }

    private void OnUpdateData(object sender, GameEventArgs e)
    {
        m_pieceNumber = e.GetValue<int>("PieceNumber");
        UpdateData(GameApp.User.CurrentStageTID);
    }
}
