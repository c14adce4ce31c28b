/*
 * Fills one reward tile with the item's name, "x" plus the given count text (so "5" shows "x5"),
 * and its icon. The icon is either an atlas sprite or a separately loaded sprite, depending on the
 * item kind.
 */
using UnityEngine;
using DorroNo;

/// <summary>
/// 팝업 보상 아이템 컨트롤러.
/// </summary>
public class UCPopupRewardItem : XBehaviour
{
    #region Exported variables
    public UIWidget widget;
    public UISprite icon;
    public UI2DSprite icon2D;
    public UILabel labelText;
    public UILabel labelValue;
    #endregion
    #region public methods

    public void SetDataSource(int tid, string count)
    {
        labelText.text = TypeID.GetItemName(tid);
        labelValue.text = "x" + count;
        string icon = TypeID.GetIconName(tid);

        // Relics, skins and pets use a loaded Sprite in icon2D; if loading returns null, both icon
        // widgets keep their previous state.
        if (TypeID.IsRelics(tid) || TypeID.IsSkin(tid) || TypeID.IsPet(tid))
        {
            var sp = ResourceManager.LoadSprite(icon);
            if (sp != null)
            {
                icon2D.sprite2D = sp;
                this.icon.SetActive(false);
                icon2D.SetActive(true);
            }
        }
        else
        {
            this.icon.spriteName = icon;
            this.icon.SetActive(true);
            icon2D.SetActive(false);
        }
    }
    #endregion public methods
}
