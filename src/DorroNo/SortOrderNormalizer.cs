/*
 * Reassigns NGUI panel and widget depths and Unity renderer sorting orders under a root UIPanel so
 * they sit at fixed steps above the root. A preview flag makes most passes only log the
 * differences. Items are wrapped in SortOrderItem keyed by their current depth or order and
 * sorted, so their relative order is kept while the values are respaced. Perform sets renderer
 * orders from the root, then forces child panels onto the root's layer and order with stepped
 * depths and respaces each panel's widgets. NormalizePanelDepth is a separate entry point that
 * derives depths from SortingUtil's layer-based default.
 */
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;

namespace DorroNo
{

    /// <summary>
    /// UI Panel과 UI Widge의 depth를 지정 간격으로 조절해서 의도된 정렬을 추구한다.
    /// </summary>
    public class SortOrderItem<TValue> : System.IComparable<SortOrderItem<TValue>>
    {
        public SortOrderItem()
        {
        }

        public SortOrderItem(int key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public int Key { get; private set; }
        public TValue Value { get; private set; }

        /// <summary>
        /// Compares Key only, in ascending order. Equal keys return 0 and List.Sort is not stable,
        /// so items with equal depth may come out in either order.
        /// </summary>
        public int CompareTo(SortOrderItem<TValue> other)
        {
            if (Key < other.Key)
            {
                return -1;
            }
            return Key > other.Key ? 1 : 0;
        }
    }

    public class SortOrderNormalizer
    {
        /// <summary>
        /// Widgets are renumbered 0, 5, 10…, renderer orders advance by 5 above the root's, and
        /// NormalizePanelDepth steps panels by 2.
        /// </summary>
        public const int kStepWidgetDepth = 5;
        public const int kStepPanelDepth = 2;
        public const int kStepSortOrder = 5;

        /// <summary>
        /// Moves the root to SortingUtil.DefaultPanelDepth. Each other descendant panel (inactive
        /// ones included, skipping any with a SortingUtility) then gets its own default depth plus
        /// 2 per rank in current-depth order. For example, a panel on layer index 1 with
        /// sortingOrder 3, ranked second, gets 1000 + 300 + 4 = 1304.
        /// </summary>
        static public void NormalizePanelDepth(UIPanel root, bool preview)
        {
            int fixedCount = 0;
            int expectedDepth = SortingUtil.DefaultPanelDepth(root);
            if (root.depth != expectedDepth)
            {
                Log.Warning("{0} : ", root.gameObject.GetHierarchyPath());
                Log.Warning("  Root depth will be change {0} to {1}", root.depth, expectedDepth);
                if (preview == false)
                {
                    root.depth = expectedDepth;
                    ++fixedCount;
                }
            }

            // 패널 중복없이 정렬.
            List<SortOrderItem<UIPanel>> panels = new List<SortOrderItem<UIPanel>>();

            var childPanels = root.GetComponentsInChildren<UIPanel>(true);
            foreach (var panel in childPanels)
            {
                // Add self 해 버리면 끝 없는 재귀 발생 + 로그 틱나감
                if (panel == root) continue;

                // sortingGroup 관리하는 유틸 컴포넌트가 붙어 있으면 Group을 따름
                // 또는 invalid panel이거나
                if (panel.GetComponent<SortingUtility>() != null)
                    continue;

                panels.Add(new SortOrderItem<UIPanel>(panel.depth, panel));
            }

            // panel number count 0 or 1
            if (panels.Count == 0)
            {
                return;
            }
            panels.Sort();

            for (int i = 0; i < panels.Count; i++)
            {
                var panel = panels[i].Value;
                int expectedWidgetDepth = SortingUtil.DefaultPanelDepth(panel) + ((i + 1) * kStepPanelDepth);

                bool isDirty = false;
                if (panel.depth != expectedWidgetDepth)
                {
                    Log.Warning("{0} : ", panel.GetHierarchyPath());
                    Log.Warning("  Panel depth will be change {0} to {1}", panel.depth, expectedWidgetDepth);
                    isDirty = true;
                }

                // In preview only the warnings are written; otherwise only mismatched panels are
                // changed and marked dirty.
                if (preview == false)
                {
                    if (isDirty)
                    {
                        ++fixedCount;
                        panel.depth = expectedWidgetDepth;
                        panel.SetDirty();
                    }
                }
            }
        }

        /// <summary>
        /// Renumbers every active widget under root, including those of nested panels, to 0, 5, 10…
        /// in order of current depth, which flattens gaps and duplicates. Depths 3, 3, 40 become 0,
        /// 5, 10. There is no preview mode here.
        /// </summary>
        static public void NormalizeWidgetDepth(UIPanel root)
        {
            List<SortOrderItem<UIWidget>> widgets = new List<SortOrderItem<UIWidget>>();

            var childWidgets = root.GetComponentsInChildren<UIWidget>();
            foreach (var widget in childWidgets)
            {
                widgets.Add(new SortOrderItem<UIWidget>(widget.depth, widget));
            }

            widgets.Sort();

            // from 0 to n*step (ex) 0, 5, 10, 15..
            for (int i = 0; i < widgets.Count; i++)
            {
                var widget = widgets[i].Value;
                widget.depth = i * kStepWidgetDepth;
                widget.SetDirty();
            }
        }

        /// <returns>last applied sortOrder</returns>
        static private int NormalizeRenderer(UIPanel root, bool preview = false)
        {
            // Puts every active Renderer under root, except one on root's own object, onto root's
            // sorting layer. Their orders become root.sortingOrder + 5, +10, … in existing order,
            // and the last order assigned is returned, or root's own order if there are none. Root
            // order 2 with three renderers gives 7, 12, 17 and returns 17.
            string expectedLayerName = root.sortingLayerName;

            int expectedSortOrder = root.sortingOrder;
            var lastSortOrder = expectedSortOrder;

            // 패널 중복없이 정렬.
            List<SortOrderItem<Renderer>> renderers = new List<SortOrderItem<Renderer>>();

            var items = root.GetComponentsInChildren<Renderer>();
            foreach (var item in items)
            {
                if (root.gameObject == item.gameObject)
                    continue;

                renderers.Add(new SortOrderItem<Renderer>(item.sortingOrder, item));
            }

            renderers.Sort();

            for (int i = 0; i < renderers.Count; i++)
            {
                var renderer = renderers[i].Value;

                // 불일치 검출.
                bool isDirty = false;
                if (renderer.sortingLayerName != expectedLayerName)
                {
                    Log.Warning(" - Sorting layer will be change {0} to {1}", renderer.sortingLayerName, expectedLayerName);
                    isDirty = true;
                }

                int expectedOrder = expectedSortOrder + ((i + 1) * kStepSortOrder);
                lastSortOrder = expectedOrder;
                if (renderer.sortingOrder != expectedOrder)
                {
                    Log.Warning(" - Sort order will be change {0} to {1}", renderer.sortingOrder, expectedOrder);
                    isDirty = true;
                }

                // Unlike the panel passes, renderers are written whenever preview is off, even
                // when nothing differed.
                if (preview == false)
                {
                    // 레이어순서다시 조정
                    renderer.sortingLayerName = expectedLayerName;
                    renderer.sortingOrder = lastSortOrder;
                }
            }

            return lastSortOrder;
        }

        /// <summary>
        /// 한 패널에 속한 패널에 속한 위젯은 무시함. 이는 세부적인 깊이 설정을 어기는 것.
        /// 강제로 우렁차게 적용해버림.
        /// </summary>
        static private int NormalizeChildPanelAndWidget(UIPanel root, bool preview = false)
        {
            // Forces every active descendant panel onto root's layer and order with
            // useSortingOrder on, and gives it depth root.depth + 2, +4, … by current-depth rank.
            // It then respaces that panel's widgets and returns the last depth, or root.depth if
            // there are none. Panels with a SortingUtility are not skipped here.
            string panelLayer = root.sortingLayerName;
            int panelSortOrder = root.sortingOrder;
            int panelBaseDepth = root.depth;
            int lastPanelDepth = panelBaseDepth;

            // 패널 중복없이 정렬.
            List<SortOrderItem<UIPanel>> panels = new List<SortOrderItem<UIPanel>>();

            var childPanels = root.GetComponentsInChildren<UIPanel>();
            foreach (var childPanel in childPanels)
            {
                // Add self 해 버리면 끝 없는 재귀 발생 + 로그 틱나감
                if (childPanel == root) continue;

                panels.Add(new SortOrderItem<UIPanel>(childPanel.depth, childPanel));
            }

            // 반복문을 돌면서 패널 / 위젯 계층에 동일하게 SortingOrder를 사용하도록 설정합니다.
            panels.Sort();
            var items = panels.Select(p => p.Value).ToList();
            for (int i = 0; i < items.Count; i++)
            {
                var panel = items[i];

                // reset
                if (string.IsNullOrEmpty(panel.sortingLayerName))
                {
                    // An empty layer name becomes "Default" before the comparison, even in preview
                    // mode.
                    panel.sortingLayerName = "Default";
                }

                // 불일치 검출.
                bool isDirty = false;
                if (panel.useSortingOrder == false)
                {
                    Log.Warning(" - Sort order will be chceked.");
                    isDirty = true;
                }

                if (panel.sortingLayerName != panelLayer)
                {
                    Log.Warning(" - Sorting layer will be change {0} to {1}", panel.sortingLayerName, panelLayer);
                    isDirty = true;
                }
                if (panel.sortingOrder != panelSortOrder)
                {
                    Log.Warning(" - Sort order will be change {0} to {1}", panel.sortingOrder, panelSortOrder);
                    isDirty = true;
                }

                // With a root depth of 2100, the third panel in order expects 2106.
                int expectedDepth = panelBaseDepth + ((i + 1) * 2);
                if (panel.depth != expectedDepth)
                {
                    Log.Warning(" - Depth will be change {0} to {1}", panel.depth, expectedDepth);
                    isDirty = true;
                }

                lastPanelDepth = expectedDepth;

                if (preview == false)
                {
                    panel.useSortingOrder = true;
                    panel.sortingLayerName = panelLayer;
                    panel.sortingOrder = panelSortOrder;
                    panel.depth = expectedDepth;
                    panel.SetDirty();

                    // Each call collects widgets over the whole subtree of that panel. Widgets in
                    // nested panels are therefore renumbered once per enclosing child panel, and
                    // the last pass in depth order decides their values.
                    NormalizeWidgetDepth(panel);
                }
            }

            return lastPanelDepth;
        }

        static public void Perform(UIPanel root, bool preview = false)
        {
            // An empty root layer is set to "Default" first, even in preview, because both passes
            // copy the root's layer name to children.
            if (string.IsNullOrEmpty(root.sortingLayerName))
            {
                root.sortingLayerName = "Default";
            }

            // NGUI(UIWidgets)와 Unity Renderer 계열 컴포넌트는 depth 프로퍼티가 공통 적용되지 않습니다.
            // 따라서 Unity sortingGroup 컴포넌트와 NGUI 계층 간에는 sortingOrder에 해당하는 값이 공유되지 않습니다.

            // 패널 단위로 적용시키며 
            // root에 속한 렌더러의 정렬 순서에 따라 패널을 계산합니다.
            var lastSortOrder = NormalizeRenderer(root, preview);

            // 계층 하위에 속한 모든 패널과 위젯에 Order 값을 일치 시킵니다.
            var lastPanelDepth = NormalizeChildPanelAndWidget(root, preview);
        }

    }
}
