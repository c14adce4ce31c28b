/*
 * Shows one pet's icon and localized name; the TID is stored even when no PetData matches, and the
 * visuals are then left unchanged.
 */
using DorroNo;

using UnityEngine;

public class UCPanelPet : XBehaviour
{
   public int TID;
   public UI2DSprite Icon;
   public UILocalizeText Name;

   public void SetDataSource(int tid)
   {
      this.TID = tid;

      var data = this.FindData<DataModel.PetData>(this.TID);
      if (data == null)
      {
         return;
      }

      this.Icon.sprite2D = ResourceManager.LoadSprite(data.Icon);
      this.Name.key = data.NameKey;
      this.Name.value = Localization.Get(data.NameKey);
   }
}
