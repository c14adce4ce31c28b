// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the static gesture events the game subscribes to
// and the Gesture they carry. There is no touch screen here: the start raises touches through the
// stand-in driver hook EasyTouch.SimulateTap.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaPinch;
        public int touchCount;
    }

    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void SimpleTapHandler(Gesture gesture);
        public delegate void DragHandler(Gesture gesture);
        public delegate void PinchInHandler(Gesture gesture);
        public delegate void PinchOutHandler(Gesture gesture);

        public static event TouchStartHandler On_TouchStart;
        public static event SimpleTapHandler On_SimpleTap;
        public static event DragHandler On_Drag;
        public static event PinchInHandler On_PinchIn;
        public static event PinchOutHandler On_PinchOut;

        /// <summary>When false on the scene's EasyTouch, no gesture events are raised.</summary>
        public bool enable = true;

        /// <summary>
        /// Stand-in driver hook: one finger touches the screen at screenPosition and lifts at once:
        /// On_TouchStart, then On_SimpleTap. Nothing is raised while the scene's EasyTouch is
        /// disabled. NGUI's current touch moves there too, as the same touch reaches both.
        /// </summary>
        public static void SimulateTap(Vector2 screenPosition)
        {
            var instance = FindObjectOfType<EasyTouch>();
            if (instance != null && !instance.enable) return;

            UICamera.currentTouch.pos = screenPosition;
            UICamera.lastEventPosition = screenPosition;

            var gesture = new Gesture { position = screenPosition, touchCount = 1 };
            // EasyTouch raises these from its Update: an exception in a handler is logged, as the
            // engine logs one thrown by a script, and the game runs on.
            try { if (On_TouchStart != null) On_TouchStart(gesture); }
            catch (System.Exception ex) { Debug.LogException(ex); }
            try { if (On_SimpleTap != null) On_SimpleTap(gesture); }
            catch (System.Exception ex) { Debug.LogException(ex); }
        }
    }
}
