using UnityEngine;

namespace DorroNo
{
    /// <summary>
    /// Quadratic Bézier helpers for flying objects (UIBezierMovement, UITabCurveShooter).
    /// </summary>
    public static class BezierCurve
    {
        /// <summary>
        /// Point at t (0..1) on the curve from start to end bent towards curvePoint.
        /// </summary>
        public static Vector3 CalculateQuadratic(float t, Vector3 start, Vector3 end, Vector3 curvePoint)
        {
            float u = 1f - t;
            return (u * u) * start + (2f * u * t) * curvePoint + (t * t) * end;
        }

        /// <summary>
        /// A control point at a random fraction (rateMin..rateMax) along start→end, pushed to a
        /// random side by another such fraction of the distance.
        /// </summary>
        public static Vector3 GetRandomCurvePoint(Vector3 start, Vector3 end, float rateMin, float rateMax)
        {
            Vector3 dir = end - start;
            Vector3 normal = new Vector3(-dir.y, dir.x, 0f);
            float side = Random.value < 0.5f ? -1f : 1f;
            return start + dir * Random.Range(rateMin, rateMax) + normal * (side * Random.Range(rateMin, rateMax));
        }
    }
}
