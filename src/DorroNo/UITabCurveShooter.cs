using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace DorroNo {
    public class UITabCurveShooter : MonoBehaviour {
        public UIBezierMovement prototype;
        public Transform[] targets;

        public EasingFunction.Ease easing = EasingFunction.Ease.OutQuad;

        public float rateCurveMin           = 0.2f;
        public float rateCurveMax           = 0.8f;

        protected void Awake()
        {
            EasyTouch.On_TouchStart += OnTouchStart;
        }

        protected void OnDestroy()
        {
            EasyTouch.On_TouchStart -= OnTouchStart;
        }

        /// <summary>
        /// Each click spawns a copy of prototype that flies along a random curve from the touch to
        /// a random target. targets must not be empty.
        /// </summary>
        protected void OnClick()
        {
            // 随机选择一个目标
            int selected = Random.Range(0, targets.Length);
            var end = targets[selected].localPosition;
            var obj = Instantiate<GameObject>(prototype.gameObject, transform);
            var m = obj.GetComponent<UIBezierMovement>();
            m.start = UICamera.currentTouch.pos;
            // The touch position is in screen pixels with the origin at the bottom left.
            // Subtracting half the screen size moves the origin to the centre; scaling converts pixels to root units.
            m.start.x -= Screen.width * 0.5f; // 考虑到屏幕分辨率的影响需要偏移
            m.start.y -= Screen.height * 0.5f;
            m.start *= GameObject.FindObjectOfType<UIRoot>().pixelSizeAdjustment;
            m.end = end;
            // The curve point is drawn between the fractions rateCurveMin and rateCurveMax. Its z
            // is cleared to keep the flight flat.
            m.curvePoint = BezierCurve.GetRandomCurvePoint(m.start, m.end, rateCurveMin, rateCurveMax);
            m.curvePoint.z = 0;
            m.easing = EasingFunction.Ease.InCubic;
            m.autoRotation = true;
            m.autoDestroy = true;
        }

        void OnTouchStart(Gesture gesture)
        {

        }
    }
}
