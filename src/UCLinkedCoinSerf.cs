/*
 * Fills the linked-account panel with the email and piece count from the scene's CoinSerfManager,
 * or logs a warning if none is found.
 */
using UnityEngine;
using DorroNo;

public class UCLinkedCoinSerf : XBehaviour
{
   public UILabel labelEmail;
   public UILabel labelEtheriumPiece;

   public void UpdateUI()
   {
      var serf = GameObject.FindObjectOfType<CoinSerfManager>();
      if (serf != null)
      {
         this.labelEmail.text = serf.LinkEmail;
         this.labelEtheriumPiece.text = serf.BitcoinPieceCount.ToString();
      }
      else
      {
         Lw.Warning("코인서핑 오브젝트를 찾을 수 없어, 연동된 계정을 보여줄 수 없다.");
      }
   }
}
