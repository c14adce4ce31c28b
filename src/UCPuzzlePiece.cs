/*
 * Sets a puzzle piece's texture from a resource name, clearing it when the name is null.
 */
using DorroNo;

public class UCPuzzlePiece : XBehaviour
{
    public UITexture PieceTexture;

    public void SetTexture(string imageName, bool isHighLight = false)
    {
        if (imageName == null)
        {
            PieceTexture.mainTexture = null;
            return;
        }

        PieceTexture.mainTexture = ResourceManager.LoadTexture(imageName);
    }

    public void ResetTexture()
    {
        // Turning the widget off and on again in one call re-runs its disable and enable handling
        // without changing the texture.
        PieceTexture.enabled = false;
        PieceTexture.enabled = true;
    }
}
