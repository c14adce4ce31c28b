/*
 * Static helpers that compute panel depth bases from sorting layer and order, and copy a layer and
 * order onto panels and renderers. FitChildren aligns descendant panels to a root, and UpdateSelf
 * and UpdateChildren push given values onto one object or its whole subtree. FollowGroup parses a
 * "layer:order" group name through SortingInfo and applies it to the subtree. The subtree passes
 * skip objects that carry a SortingUtility component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorroNo
{
    public static class SortingUtil
    {
        // UI Renderer에서 Depth 계산은 SortingLayer * 1000;


        static public int DefaultPanelDepth(UIPanel panel)
        {
            // The depth base is layer index * 1000 + sortingOrder * 100, so layer index 2 with
            // order 3 gives 2300. An order above 9 adds 1000 or more and overlaps the next layer's
            // range, hence the warning.
            int layerIndex = SortingLayer.GetLayerValueFromName(panel.sortingLayerName);

            if (panel.sortingOrder > 9)
                Log.Warning("{0}, Sort Order가 9보다 크면 다른 레이어와 상호 작용할 때 영향이 있을 수 있습니다.", panel.GetHierarchyPath());

            // 자식에 포함된 UIPanel, UIWidget 계열의 Depth는 OrderOrder * 100로 계산됨.
            return layerIndex * 1000 + panel.sortingOrder * 100;
        }

        /// <summary>
        /// Copies root's layer and order onto every descendant panel, inactive ones included,
        /// except root itself and panels with a SortingUtility. Preview leaves values untouched,
        /// and depth and useSortingOrder are never changed here.
        /// </summary>
        static public void FitChildren(UIPanel root, bool preview = false)
        {
            string expectedSortingLayerName = root.sortingLayerName;
            int expectedSortOrder = root.sortingOrder;

            int fixedCount = 0;

            var panels = root.GetComponentsInChildren<UIPanel>(true);
            foreach(var panel in panels)
            {
                // 자기 자신은 포함 안됨.
                if (panel == root)
                    continue;

                var util = panel.GetComponent<SortingUtility>();
                // util 컴포넌트가 있으면 정렬 무시 대상.(실제 Renderer 컴포넌트만이 대상)
                if (util != null)
                    continue;

                // group에 해당하는 settings가 동일하도록 강제.
                bool isDirty = false;
                if (panel.sortingLayerName != expectedSortingLayerName)
                {
                    isDirty = true;
                }
                if(panel.sortingOrder != expectedSortOrder)
                {
                    isDirty = true;
                }
                if(isDirty)
                {
                    ++fixedCount;
                }

                // 값의 변경되어버림. 자주 호출되면 안됨.
                if (preview == false)
                {
                    if (isDirty)
                    {
                        panel.sortingLayerName = expectedSortingLayerName;
                        panel.sortingOrder = expectedSortOrder;
                        panel.SetDirty();
                    }
                }
            }
        }

        static public void UpdateChildren(UnityEngine.GameObject self, string sortingLayerName, int sortingOrder)
        {
            // Sets useSortingOrder, layer and order on all panels, and layer and order on all
            // renderers, inactive ones included. GetComponentsInChildren also returns the object's
            // own components, so self is covered unless it has a SortingUtility.
            var childPanels = self.GetComponentsInChildren<UIPanel>(true);
            foreach (var panel in childPanels)
            {
                // skip 잘못된 구조체
                if (panel.GetComponent<SortingUtility>() != null) continue;

                panel.useSortingOrder = true;
                panel.sortingLayerName = sortingLayerName;
                panel.sortingOrder = sortingOrder;
            }

            var childRenderers = self.GetComponentsInChildren<Renderer>(true);                
            foreach (var renderer in childRenderers)
            {
                // skip 잘못된 구조체
                if (renderer.GetComponent<SortingUtility>() != null) continue;

                renderer.sortingLayerName = sortingLayerName;
                renderer.sortingOrder = sortingOrder;
            }
        }

        static public void UpdateSelf(UnityEngine.GameObject self, string sortingLayerName, int sortingOrder)
        {
            // master panel
            var panel = self.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.useSortingOrder = true;
                panel.sortingLayerName = sortingLayerName;
                panel.sortingOrder = sortingOrder;
                // The depth is recomputed after the new layer and order are set, so it reflects
                // them.
                panel.depth = DefaultPanelDepth(panel);
                panel.SetDirty();
            }

            // master renderer
            var renderer = self.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.sortingLayerName = sortingLayerName;
                renderer.sortingOrder = sortingOrder;
            }
        }

        static public void FollowGroup(UnityEngine.GameObject self, string groupName)
        {
            // A malformed name gives null: SortingInfo logs the reason, and a warning with the
            // object path is added here.
            var info = GetSortingInfo(groupName);
            if (info != null)
            {
                UpdateChildren(self, info.layerName, info.order);
            }
            else
            {
                Log.Warning("Sorting group {0} not found, {1}", groupName, self.GetHierarchyPath());
            }
        }

        static public SortingInfo GetSortingInfo(string groupName)
        {
            return SortingInfo.ConvertFrom(groupName);
        }
    }
}
