/*
 * Writes the optional prefix followed by Application.version into a UILabel, using the one on this
 * object if none is assigned. It refreshes on Awake and on every inspector change, and
 * ExecuteInEditMode makes the label show in the editor too.
 */
using UnityEngine;
// ReSharper disable All

namespace DorroNo
{
    /// <summary>
    /// 게임 버전을 표시하는 컴포넌트
    /// </summary>
    [ExecuteInEditMode]
    public class GameVersionLabel : MonoBehaviour
    {
        [Sirenix.OdinInspector.ReadOnly]
        public UILabel versionLabel;

        public string prefix;

        protected void Awake()
        {
            UpdateVersionText();
        }

        private void UpdateVersionText()
        {
            if (versionLabel == null)
            {
                versionLabel = GetComponent<UILabel>();
            }

            if (versionLabel != null)
            {
                versionLabel.text = string.Format("{0}{1}", (!string.IsNullOrEmpty(prefix) ? prefix : string.Empty), Application.version);
            }
        }

        protected void OnValidate()
        {
            UpdateVersionText();
        }

    }
}
