/*
 * Moves a UI transform in a straight line toward a local-space target, as the playable coroutine
 * of XPlayableBehaviour. Speed grows by accelaration per second. It can turn the object to face
 * its travel, snaps to the target once the distance covered exceeds the start-to-target distance,
 * and can destroy its object afterwards.
 */
using System.Collections;
using UnityEngine;

namespace DorroNo {
    public class UIAccelerateMovement : XPlayableBehaviour {
        public float accelaration;
        public float initialVelocity;
        public Vector3 target;

        public bool autoDestroy;
        public bool autoRotation;
        public float upwardAngle;

        float m_velocity;

        protected override IEnumerator CoPlay()
        {
            var pr = Profiler.Start("UIAccelerateMovement");
            m_velocity = initialVelocity;

            Vector3 source = transform.localPosition;
            Vector3  forward = target - source;
            Vector3 dir = forward.normalized;

            float len = forward.magnitude;

            // 设置旋转朝向
            if (autoRotation)
            {
                var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                var q2 = Quaternion.AngleAxis(angle + upwardAngle, Vector3.forward);
                transform.localRotation = q2;
            }

            while (true)
            {
                yield return new WaitForEndOfFrame();
                // Velocity is applied per frame, not scaled by time: initialVelocity 2 first moves
                // 2 units each frame. Only its growth uses Time.deltaTime.
                transform.localPosition += dir * m_velocity;
                m_velocity += accelaration * Time.deltaTime;

                Vector3 travel = transform.localPosition - source;
                if (travel.magnitude > len)
                {
                    break;
                }
            }

            transform.localPosition = target;

            yield return null;

            if (autoDestroy)
            {
                Destroy(gameObject);
            }
            pr.StopAndReport();
        }
    }
}
