// Stand-in hook for Unity IAP billing (not part of Unity IAP). TEST-ONLY: purchases are declined unless
// a test sets PayNextPurchase = true; the next InitiatePurchase then pays (ProcessPurchase with a signed
// Google Play receipt) and resets the flag. Nothing in the start or any default setting sets it.
namespace UnityEngine.Purchasing
{
    public static class StandInBilling
    {
        public static bool PayNextPurchase { get; set; }
    }
}
