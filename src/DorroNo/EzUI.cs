/*
 * Static entry points for the modal UI. Opening a dialog or popup pushes a new EzPanel, creates
 * the prefab under it and passes a close callback that pops the panel before calling the caller's
 * listener at most once. The class also exposes the UI camera's pixel size. It converts between
 * window points, which have a top-left origin and y growing downward, and UI points, which have a
 * centre origin and y growing upward.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DorroNo
{
    public class EzUI
    {
        public static int SH
        {
            get
            {
                return UICamera.mainCamera.pixelHeight;
            }
        }

        public static int SW
        {
            get
            {
                return UICamera.mainCamera.pixelWidth;
            }
        }

        public static bool HasAnyModal
        {
            get
            {
                return EzPanel.TopPanel != null;
            }
        }

        public static T OpenDialog<T>(string prefabName, UnityAction<EzDialog> closedListener = null) where T : EzDialog
        {
            return OpenDialog(prefabName, closedListener) as T;
        }

        public static EzDialog OpenDialog(string prefabName, UnityAction<EzDialog> closedListener = null)
        {
            EzPanel panel = EzPanel.PushNewPanel();
            EzDialog dlg = EzControl.Create<EzDialog>(prefabName, panel);

            // The panel takes the dialog's sorting values before Open, which may replace the order
            // and then set the panel's sorting again.
            panel.SortingLayerName = dlg.sortingLayerName;
            panel.SortingOrder = dlg.sortingOrder;

            dlg.Open((dialog) =>
            {
                EzPanel.PopPanel();
                if (closedListener != null)
                {
                    closedListener(dialog);
                    // Clearing the captured listener keeps a repeated close from calling it twice.
                    closedListener = null;
                }
            });
            return dlg;
        }

        public static T OpenPopup<T>(string prefabName, UnityAction<EzPopup> closedListener = null) where T : EzPopup
        {
            EzPanel panel = EzPanel.PushNewPanel();
            EzPopup popup = EzControl.Create<EzPopup>(prefabName, panel);

            popup.Open((self) =>
            {
                EzPanel.PopPanel();
                if (closedListener != null)
                {
                    closedListener(popup);
                    closedListener = null;
                }
            });

            // The component is fetched as EzPopup and cast with as, so a prefab whose component is
            // not T returns null while the popup still opens.
            return popup as T;
        }

        public static Vector3 UIToWindowPoint(int x, int y)
        {
            // At 1280x720, UI point (-640, 360) maps to window (0, 0), and WindowToUIPoint maps it
            // back. Odd sizes truncate, so a width of 1281 gives a half width of 640.
            int halfWidth = (int)(SW * 0.5f);
            int halfHeight = (int)(SH * 0.5f);
            return new Vector3(x + halfWidth, -(y - halfHeight));
        }

        public static Vector3 WindowToUIPoint(int x, int y)
        {
            int halfWidth = (int)(SW * 0.5f);
            int halfHeight = (int)(SH * 0.5f);
            return new Vector3(x - halfWidth, -(y - halfHeight));
        }

        public static Vector3 ScreenToUILocalPoint(Vector3 position)
        {
            // The screen point goes through the main camera into world space, then into the UI
            // camera's local space. The z of the position sets the depth ScreenToWorldPoint uses.
            var cz = Camera.main.ScreenToWorldPoint(position);
            return UICamera.mainCamera.transform.InverseTransformPoint(cz);
        }

        public static Vector3 WorldToUILocalPoint(Vector3 position)
        {
            return UICamera.mainCamera.transform.InverseTransformPoint(position);
        }
    }
}
