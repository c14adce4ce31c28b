/*
 * Stores positions in this object's local space, such as spawn points, and draws them as small red
 * wire spheres in world space while the object is selected. Every change through AddPoint,
 * RemoveAt or Clear sets IsDirty, and drawing the gizmos resets it. The flag therefore marks
 * changes made since the last selected-gizmo redraw.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorroNo
{

    /// <summary>
    /// 여러개의 위치값을 컴포넌트로 받아서 적용할 수 있는 유틸.
    /// 캐릭터 스폰 위치 등을 받을 때 간편히 활용이 가능함.
    /// </summary>
    public class PositionGroup : MonoBehaviour
    {
        public List<Vector3> points = new List<Vector3>();

        public bool IsDirty { get; set; }

        /// <summary>
        /// 위치 수량을 받는다.
        /// </summary>
        public int GetPointCount()
        {
            return points.Count;
        }

        /// <summary>
        /// 위치배열 배열 복사
        /// </summary>
        public Vector3[] GetPoints()
        {
            return points.ToArray();
        }

        /// <summary>
        /// 해당 인덱스에 해당하는 위치 좌표
        /// </summary>
        public Vector3 GetPointAt(int index)
        {
            // An index outside the list is caught, logged as a warning and read as Vector3.zero,
            // so callers cannot tell it from a real point at the origin.
            try
            {
                return points[index];
            }
            catch
            {
                Log.Warning("PositionGroup.GetPointAt index overflow.");
                return Vector3.zero;
            }
        }

        public Vector3 GetRandomPoint()
        {
            if (points.Count == 0)
                return Vector3.zero;

            // The integer Range excludes its maximum, so the index runs from 0 to Count-1.
            int index = Random.Range(0, points.Count);
            return points[index];
        }

        public int AddPoint(Vector3 point)
        {
            points.Add(point);
            IsDirty = true;
            // Returns the new count, which is the added point's index plus one.
            return points.Count;
        }

        public void RemoveAt(int index)
        {
            points.RemoveAt(index);
            IsDirty = true;
        }

        public void Clear()
        {
            points.Clear();
            IsDirty = true;
        }

        protected void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            for(int i=0; i<points.Count; ++i)
            {
                var worldPoint = transform.TransformPoint(points[i]);
                Gizmos.DrawWireSphere(worldPoint, 0.02f);
            }

            IsDirty = false;
        }
    }

}
