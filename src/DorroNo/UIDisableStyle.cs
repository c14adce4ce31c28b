/*
 * At Awake, stores the sprite name and colour of a UISprite, or just the colour of a UIWidget.
 * Applies a disabled look at Start when disableOnStart is set. PerformEnabled chooses the stored
 * or disabled value for each style flag that is set. ChangeColor affects the sprite or widget
 * colour, while ChangeSprite affects only a UISprite's name. Passing true restores the stored
 * values.
 */
using UnityEngine;

namespace DorroNo {
    public class UIDisableStyle : MonoBehaviour {
        [System.Flags]
        public enum DisableStyle
        {
            ChangeColor         = 1<<0,
            ChangeSprite        = 1<<4,

            /// <summary>
            /// Flags combine bitwise: ChangeColor is 1 and ChangeSprite is 16, so this value is 17
            /// and passes both tests in PerformEnabled.
            /// </summary>
            ChangeColorAndSprite    = DisableStyle.ChangeColor | DisableStyle.ChangeSprite,
            Manual                  = 1<<5
        }

        public DisableStyle     style = DisableStyle.ChangeColor;

        public Color            disabledColor = Color.white;
        public string           disabledSprite;

        public bool disableOnStart = false;

        // 保存图片和颜色 在未禁用时，可以切换回以前的样式
        Color                   originColor;
        string                  originSprite;

        UIWidget                m_widget;
        UISprite                m_sprite;

        protected void Awake()
        {
            m_sprite = GetComponent<UISprite>();
            if (m_sprite != null)
            {
                originSprite    = m_sprite.spriteName;
                originColor     = m_sprite.color;
            }
            else
            {
                m_widget = GetComponent<UIWidget>();
                if (m_widget != null)
                {
                    originColor = m_widget.color;
                }
            }
        }

        protected void Start()
        {
            if (disableOnStart) {
               PerformEnabled(false);
            }
        }

        void PerformEnabled(object isEnabled)
        {
            // The argument is boxed and then cast, so passing anything other than a bool throws
            // InvalidCastException.
            var enabled = (bool)isEnabled;
            if ((style & DisableStyle.ChangeColor) == DisableStyle.ChangeColor) {
                var color = enabled ? originColor : disabledColor;
                if (m_sprite != null) {
                    m_sprite.color = color;
                } else if (m_widget != null) {
                    m_widget.color = color;
                }
            }

            if ((style & DisableStyle.ChangeSprite) == DisableStyle.ChangeSprite) {
                var spriteName = enabled ? originSprite : disabledSprite;
                if (m_sprite != null) {
                    m_sprite.spriteName = spriteName;
                }
            }
        }
    }
}
