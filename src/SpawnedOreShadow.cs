/*
 * Draws a scaled copy of an ore's icon at the ore's stored position, flip and rotation;
 * OreSpawnManager fades it out on brick changes and destroys it on a clear.
 */
using UnityEngine;
using DorroNo;
using DataModel;
using DG.Tweening;

public class SpawnedOreShadow : XBehaviour
{
    private UI2DSprite      m_cpSprite;

    public void SetDataSource(PlayerOreBrick.SpawnOreData dataSource)
    {
        OreData od = FindData<OreData>(dataSource.OreTID);
        // Relies on m_cpSprite, which OnInit fetches, so OnInit must run before this call.
        m_cpSprite.sprite2D = ResourceManager.LoadSprite(od.Icon);
        m_cpSprite.MakePixelPerfect();

        // 뒤집기.
        if (dataSource.Flip)
        {
            m_cpSprite.flip = UIBasicSprite.Flip.Vertically;
        }
        transform.localPosition = dataSource.Position;
        // Scaled to 1.2 in x and y; rotation here turns the whole transform, while SpawnedOre
        // turns only its Image.
        transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
        // 회전.
        transform.Rotate(0f, 0f, dataSource.Rotation);
    }

    public void SetAlpha(float value)
    {
        m_cpSprite.alpha = value;
    }

    public void FadeOut()
    {
        m_cpSprite.FadeOut(0.3f);
    }

    protected override void OnInit()
    {
        m_cpSprite = GetComponent<UI2DSprite>();
    }

    protected override void OnRelease()
    {
        ResourceManager.UnloadAsset(m_cpSprite.sprite2D);
        m_cpSprite.sprite2D = null;
    }
}
