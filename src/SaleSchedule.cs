/*
 * Records a one-item sale window in UTC. The shop-data constructor opens the window now for 24
 * hours and sets the next-sale time to that same end moment. CanSale reports whether the window is
 * open and the item is not yet purchased, and CanNextSale reports whether the next-sale time has
 * passed.
 */
using System;
using System.Text;

public class SaleSchedule{

    #region Field
    public int DataVersion;
    public int ItemTid;
    public DateTime UtcStart;
    public DateTime UtcEnded;
    public DateTime UtcNext;
    public bool Purchased;
        #endregion

    #region Constructor
    public SaleSchedule() { }
    public SaleSchedule(DataModel.ShopData shopData)
    {
        DataVersion = 1;
        ItemTid = shopData.TID;
        UtcStart = DateTime.UtcNow;
        // Each assignment reads the clock on its own, so start, end and next can differ by a few
        // ticks.
        UtcEnded = DateTime.UtcNow.AddHours(24);
        UtcNext = DateTime.UtcNow.AddHours(24);
    }
    #endregion

    #region Method
    public bool CanSale()
    {
        if(Purchased)
        {
            return false;
        }


        // Both bounds are strict, so a check at exactly UtcStart or exactly UtcEnded returns
        // false.
        if(UtcStart < DateTime.UtcNow && UtcEnded > DateTime.UtcNow)
        {
            return true;
        }

        return false;
    }

    public bool CanNextSale()
    {
        return UtcNext < DateTime.UtcNow;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();

        builder.AppendFormat("Tid   : {0}\n", ItemTid);
        builder.AppendFormat("Start : {0}\n", UtcStart);
        builder.AppendFormat("Ended : {0}\n", UtcEnded);
        builder.AppendFormat("Next  : {0}", UtcNext);

        return builder.ToString();
    }

    #endregion





}
