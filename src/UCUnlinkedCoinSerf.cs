using UnityEngine;
using DorroNo;

public class UCUnlinkedCoinSerf : XBehaviour
{
   public UIInput input;
   //--------------
   //# Unity event
   //--------------
   /// <summary>
   /// UIInput클릭시 키보드 Open API
   /// </summary>
   public void OpenKeyboard()
   {
      // Sends NGUI's OnSelect message to the input so it takes focus and opens the on-screen
      // keyboard.
      this.input.SendMessage("OnSelect", true); 
   }

   //------------------
   //# Internal methods
   //------------------
   public void UpdateUI()
   {
   }
}
