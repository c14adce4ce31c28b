using Sirenix.OdinInspector;
using UnityEngine;

namespace DorroNo
{
    /// <summary>
    /// Sorting Layer와 SortOrder는 ReadOnly.
    /// FitChildren을 통해서 설정됨.
    /// </summary>
    [ExecuteInEditMode]
    public class SortingLayerUtility : MonoBehaviour
    {
        [SortingLayer]
        public int sortingLayer;

        [Sirenix.OdinInspector.ReadOnly]
        public int depthStart;

        static public int GetDepthStartIndex(int sortingLayer)
        {
            int layerIndex = SortingLayer.GetLayerValueFromID(sortingLayer);
            // Each layer value gets a block of 1000 depths, matching the layer part of
            // SortingUtil.DefaultPanelDepth.
            return layerIndex * 1000;
        }

        protected virtual void Awake()
        {
            // 이 에셋 유틸리티의 역할
            // 프리팹 단위로 레이어 관리가 웬만하면 되도록 지원함.
            if (Application.isEditor)
            {
                UpdateDepthStart();
            }
        }

        protected void OnValidate()
        {
            UpdateDepthStart();
        }

        public void UpdateDepthStart()
        {
            depthStart = GetDepthStartIndex(sortingLayer);
        }

        // 하위에 포함된 UIPanel 혹은 Renderer의 레이어 정보가 다르면 같게 맞춰놓는다.
        // 실제 개발 중에 반드시 필요한 유틸리티는 아닌 것으로 보임. 내부에 위치한 Panel/Renderer 계열로 depthStart정보를 할당하고
        // 할당 정보를 가지는 컴포넌트를 참조해서 계층 하위의 Renderer에 레이어 정보를 표시하도록 전환.
        public void Vefify()
        {
            // Only active panels are checked here, while Apply also changes inactive ones.
            var restTargetLayerName = SortingLayer.IDToName(sortingLayer);

            // UIPanel 컴포넌트를 갖는 경우
            var userPanels = GetComponentsInChildren<UIPanel>();
            // Counts and logs mismatched panels only; nothing is changed here.
            int fixedCount = 0;
            foreach (var panel in userPanels)
            {
                if (panel.sortingLayerName != restTargetLayerName)
                {
                    fixedCount++;
                    Log.Warning("[Fix] {0}({1})", panel.gameObject.GetHierarchyPath(), panel.sortingLayerName);
                }
            }

            if (fixedCount > 0)
            {
                Log.Error("Fix target count : {0}", fixedCount);
            }

            // Renderer 컴포넌트를 갖는 경우 - 현재는 SortingGroup 컴포넌트를 사용하지 않음(sortOrder 오인 방지) 
            // 직접 sortinglayer & sortorder 컨트롤 필요

            // etc... 기타 컴포넌트는 파악하는게 직접하는게 빠름..
        }

        public void Apply()
        {

            var restTargetLayerName = SortingLayer.IDToName(sortingLayer);

            // UIPanel 컴포넌트를 갖는 경우
            var userPanels = GetComponentsInChildren<UIPanel>(true);
            foreach (var panel in userPanels)
            {
                if (panel.sortingLayerName != restTargetLayerName)
                {
                    panel.sortingLayerName = restTargetLayerName;
                    panel.SetDirty();
                }

                // NOTE. 적용시 하위 sorting group 무시하고 싶은게 보통임..
            }
        }
    }
}
