/*
 * Inspector helper on a UIPanel that checks and aligns the panels beneath it against that panel's
 * sorting settings. In the editor, Awake removes the component at once if no panel is found or its
 * sort order is not enabled and nonzero. FitChildren and NormalizePanelDepth both need a
 * SortingLayerUtility found by FindFirstParentComponent. NormalizePanelDepth also needs a matching
 * layer and a positive order before handing off to SortOrderNormalizer. Vefify runs
 * SortingUtil.FitChildren in preview only.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace DorroNo
{
    /// <summary>
    /// Sorting이 필요한 계층 하위에서 이 컴포넌트를 생성해 std group 설정 정보를 제공함.
    /// </summary>
    [ExecuteInEditMode]
    public class SortingGroupUtility : MonoBehaviour
    {
        [Sirenix.OdinInspector.ReadOnly]
        public UIPanel root;

        static public string MakeGroupName(UIPanel panel)
        {
            // Builds the "layer:order" group name that SortingInfo.ConvertFrom parses back, for
            // example "UI:3".
            return string.Format("{0}:{1}", panel.sortingLayerName, panel.sortingOrder);
        }

        void EditorAwake()
        {
            if (root == null)
            {
                Log.Error("{0} - UI Panel required.", gameObject.GetHierarchyPath());
                DestroyImmediate(this);
                return;
            }

            // A negative order passes this check, but NormalizePanelDepth later rejects it.
            if (root.useSortingOrder == false || root.sortingOrder == 0)
            {
                Log.Error("{0} - Check 'Sort Order' > 0", gameObject.GetHierarchyPath());
                DestroyImmediate(this);
                return;
            }
        }

        protected void Awake()
        {
            if (root == null)
            {
                root = GetComponent<UIPanel>();
            }

            // Application.isEditor is also true during play mode inside the editor, so the check
            // runs there as well.
            if (Application.isEditor)
            {
                EditorAwake();
            }
        }

        public void FitSelf()
        {
            root = GetComponent<UIPanel>();
            // Unlike the other entry points, this always re-reads the panel and does not look for
            // a parent SortingLayerUtility.
            root.depth = SortingUtil.DefaultPanelDepth(root);
        }

        public void Vefify()
        {
            if (root == null)
            {
                root = GetComponent<UIPanel>();
            }

            SortingUtil.FitChildren(root, true);
        }

        public void FitChildren(bool preview = false)
        {
            if (root == null)
            {
                root = GetComponent<UIPanel>();
            }

            var util = this.FindFirstParentComponent<SortingLayerUtility>();
            if (util == null)
            {
                Log.Error("Not found parent component 'SortingLayerUtility'");
                return;
            }


            SortingUtil.FitChildren(root, preview);
        }

        /// <summary>
        /// 해당 계층 하위의 모든 UIPanel 컴포넌트를 참조해 Depth 값을 할당합니다.
        /// Unity renderer 계열의 컴포넌트는 조정하지 않습니다.
        ///   이 기능을 수행 중간에는 다른 계층(비동기 데이터 등)으로 부터 panel 혹은 renderer값을 참조하지 않는 것이 좋습니다.
        /// </summary>
        public void NormalizePanelDepth(bool preview = false)
        {
            if (root == null)
            {
                root = GetComponent<UIPanel>();
            }

            var util = this.FindFirstParentComponent<SortingLayerUtility>();
            if (util == null)
            {
                Log.Error("Not found parent component 'SortingLayerUtility'");
                return;
            }

            // The ancestor stores its layer as a sorting layer ID, so the ID is turned into a name
            // before comparing.
            var ownerLayerName = SortingLayer.IDToName(util.sortingLayer);
            if (ownerLayerName != root.sortingLayerName)
            {
                Log.Error("Parent sortingLayer != panel.sortingLayer");
                return;
            }

            if (root.sortingOrder <= 0)
            {
                Log.Error("panel.sortingOrder must greater than zero.");
                return;
            }


            SortOrderNormalizer.NormalizePanelDepth(root, preview);
        }
    }
}
