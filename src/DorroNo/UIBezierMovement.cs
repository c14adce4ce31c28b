/*
 * Moves an object along a quadratic Bézier curve from start to end, bent toward curvePoint. It
 * works in local or world space and runs for duration seconds after an optional delay. Start
 * places the object at start and launches CoPlay. CoPlay eases normalised time through the chosen
 * easing function, samples the curve each frame and passes the point to UpdatePosition.
 * UpdatePosition can also turn the object to face its motion, and the object can be destroyed on
 * arrival.
 */
using System.Collections;
using UnityEngine;

namespace DorroNo {
    public class UIBezierMovement : MonoBehaviour {
        public Vector3 start;
        public Vector3 end;
        public Vector3 curvePoint;
        
        public EasingFunction.Ease easing = EasingFunction.Ease.OutQuad;
        public float duration = 0.5f;
        public float delay;

        public bool isLocal;
        public bool autoRotation;

        public bool autoDestroy;
        public float upwardAngle;
        
        float m_timeAccumulate;

        protected void Start()
        {
            UpdatePosition(start);
            StartCoroutine(CoPlay());
        }

        void UpdatePosition(Vector3 position)
        {
            var previous = isLocal ? transform.localPosition : transform.position;
            if (isLocal)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }
            if (autoRotation)
            {
                // 设置旋转朝向
                Vector3 dir = (position - previous).normalized;
                var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                var q2 = Quaternion.AngleAxis(angle + upwardAngle, Vector3.forward);
                if (isLocal)
                {
                    transform.localRotation = q2;
                }
                else
                {
                    transform.rotation = q2;
                }
            }
        }

        protected IEnumerator CoPlay()
        {
            // A zero or negative duration leaves the object at start, so it never reaches end and
            // autoDestroy never runs.
            if (duration <= 0)
            {
                yield break;
            }
            m_timeAccumulate = 0;

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            EasingFunction.Function transition = EasingFunction.GetEasingFunction(easing);
            while (m_timeAccumulate < duration)
            {
                // Example: with duration 0.5 and 0.25 s elapsed, 0.5 goes into the easing, which
                // maps it to the curve parameter.
                var tt = transition(0, 1, m_timeAccumulate / duration);
                var bezierPosition = BezierCurve.CalculateQuadratic(tt, start, end, curvePoint);
                UpdatePosition(bezierPosition);
                m_timeAccumulate += Time.deltaTime;
                yield return null;
            }

            UpdatePosition(end);

            if (autoDestroy)
            {
                Destroy(gameObject);
            }
        }

        protected void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
