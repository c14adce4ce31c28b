using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SocialPlatforms;

namespace DorroNo
{
    /// <summary>
    /// std groupName에 해당하는 문자열을 제공하면 런타임에 sortingGroup 컴포넌트에 적용함.
    /// </summary>
    [ExecuteInEditMode]
    public class SortingUtility : MonoBehaviour
    {
        [SortingLayer]
        public int sortingLayer;

        public int sortingOrder;

        public bool applyChildren;

        protected void Awake()
        {
            // Applied in Awake and on Inspector edits, so the values are in place in both play and
            // edit mode.
            Following();
        }

        /// <summary>
        /// SortingLayer와 SortingOrder를 SortingGroup에서 참조함.
        /// </summary>
        public void Following()
        {
            // Sets this object's own panel and renderer first; children follow only when
            // applyChildren is on.
            SortingUtil.UpdateSelf(gameObject, SortingLayer.IDToName(sortingLayer), sortingOrder);
            // NOTE. Sorting Group 컴포넌트를 NGUI에 적용(root에만 서로 일치화).
            //       하위 NGUI UIPanel 계열이 Renderer값과 공유되지는 않음.
            if (applyChildren)
            {
                // Children with their own SortingUtility are skipped inside UpdateChildren.
                SortingUtil.UpdateChildren(gameObject, SortingLayer.IDToName(sortingLayer), sortingOrder);
            }
        }

        protected void OnValidate()
        {
            Following();
        }
    }
}
