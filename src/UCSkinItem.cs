/*
 * Shows one skin. It stores the TID, then, if skin data exists, loads the icon that TypeID names
 * for that TID. It also sets the localized name under the key "<tid>-Name".
 */
using DataModel;
using UnityEngine;
using DorroNo;

public sealed class UCSkinItem : XBehaviour {

    #region Field
    public UI2DSprite icon;
    public UILocalizeText nameLabel;
    #endregion Field

    #region Property
    public int TID { get; private set; }
    #endregion Property

    #region Method
    public void SetDataSource(int tid)
    {
        // TID is set before the data check, so the carousel can still match and select an item
        // whose data is missing.
        TID = tid;
        SkinData data = this.FindData<SkinData>(tid);
        
        if(data == null)
        {
            return;
        }

        string iconName = TypeID.GetIconName(tid);

        icon.sprite2D = ResourceManager.LoadSprite(iconName);

        nameLabel.key = string.Format(@"{0}-Name", tid);
        nameLabel.value = Localization.Get(nameLabel.key, true);
    }
    #endregion Method
}
