// Stand-in for NGUI's sprite widgets (UIBasicSprite, UISprite, UI2DSprite, UITexture) and the atlas
// types (UIAtlas, UISpriteData): they keep the sprite/texture they show, its flip and material.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically }

    [SerializeField] protected Flip mFlip = Flip.Nothing;

    public Flip flip
    {
        get { return mFlip; }
        set { mFlip = value; }
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    /// <summary>Also takes the size of the sprite from the atlas when the atlas has it.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mAtlas == null) return;
        var data = mAtlas.GetSprite(mSpriteName);
        if (data != null && data.width > 0 && data.height > 0)
        {
            width = data.width;
            height = data.height;
        }
    }
}

public class UI2DSprite : UIBasicSprite
{
    [SerializeField] Sprite mSprite;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { mSprite = value; }
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    public List<UISpriteData> spriteList
    {
        get { return mSprites; }
        set { mSprites = value; }
    }

    public UISpriteData GetSprite(string name)
    {
        foreach (var s in mSprites)
            if (s != null && s.name == name) return s;
        return null;
    }
}

[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int width;
    public int height;
}
