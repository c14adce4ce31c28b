/*
 * Subscribes to EasyTouch touch-start events while the object exists. On each touch it converts
 * the position to world space through the UI camera and tests whether the point lands on this
 * object's 2D collider.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

using Gesture = HedgehogTeam.EasyTouch.Gesture;

namespace DorroNo {
    public class TouchEcho : MonoBehaviour {
        public string text = "Echo";

        protected void Awake()
        {
            // Paired with the removal in OnDestroy so the static event stops calling this
            // component once it is destroyed.
            EasyTouch.On_TouchStart += OnTouchStart;
        }

        protected void OnDestroy()
        {
            EasyTouch.On_TouchStart -= OnTouchStart;
        }

        protected void OnTouchStart(Gesture g)
        {
            var worldPos = UICamera.mainCamera.ScreenToWorldPoint(g.position);
            var col = Physics2D.OverlapPoint(worldPos);
            if (col != null && col.gameObject == gameObject)
            {
            }
        }

        protected void OnClick()
        {
        }
    }
}
