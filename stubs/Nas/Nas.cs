// Stand-in for the NAS offer-wall SDK (Nas.Plugin, Nas.EventHandler): the wall opens, one offer is
// done to its end (as an ad is watched to its end) and earns kOfferPoints, and the wall is closed; the
// user's points are kept here (0 at start) and buying an item costs one point per item. Answers go,
// on a later frame, to the Nas.EventHandler on the object named at init.
using StandIn.Sdk;
using UnityEngine;

namespace Nas
{
    public abstract class EventHandler : MonoBehaviour
    {
        public virtual void OnNASWallClose()
        {
        }

        public virtual void OnUserPointSuccess(int point, string unit)
        {
        }

        public virtual void OnUserPointError(int code)
        {
        }

        public virtual void OnPurchaseItemSuccess(string itemId, int purchaseCount, int point, string unit)
        {
        }

        public virtual void OnPurchaseItemNotEnoughPoint(string itemId, int purchaseCount)
        {
        }

        public virtual void OnPurchaseItemError(string itemId, int purchaseCount, int errorCode)
        {
        }
    }

    public class Plugin
    {
        private const string kUnit = "P";
        private const int kOfferPoints = 1;
        private static readonly Plugin s_instance = new Plugin();

        private string m_handlerObjectName;
        private int m_points;

        public static Plugin Instance
        {
            get { return s_instance; }
        }

        public void init(bool isTestMode, string userId, string handlerObjectName)
        {
            m_handlerObjectName = handlerObjectName;
        }

        public void open(string userId)
        {
            m_points += kOfferPoints;
            Answer(handler => handler.OnNASWallClose());
        }

        public void getUserPoint()
        {
            Answer(handler => handler.OnUserPointSuccess(m_points, kUnit));
        }

        public void purchaseItem(string itemId, int purchaseCount)
        {
            Answer(handler =>
            {
                if (purchaseCount <= 0 || m_points < purchaseCount)
                {
                    handler.OnPurchaseItemNotEnoughPoint(itemId, purchaseCount);
                    return;
                }
                m_points -= purchaseCount;
                handler.OnPurchaseItemSuccess(itemId, purchaseCount, m_points, kUnit);
            });
        }

        private void Answer(System.Action<EventHandler> call)
        {
            SdkUpdater.NextFrame(() =>
            {
                var target = string.IsNullOrEmpty(m_handlerObjectName) ? null : GameObject.Find(m_handlerObjectName);
                var handler = target != null ? target.GetComponent<EventHandler>() : null;
                if (handler != null) call(handler);
            });
        }
    }
}
