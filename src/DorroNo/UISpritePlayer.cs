/*
 * Binds the sprite-playing base class to an NGUI UI2DSprite: the current sprite and material it
 * reads and writes go straight to that widget.
 */
using UnityEngine;

namespace DorroNo
{
    [RequireComponent(typeof(UI2DSprite))]
    public class UISpritePlayer : XSpritePlayer
    {
        private UI2DSprite m_renderer;

        public UI2DSprite Renderer
        {
            get
            {
                // Looked up on first use and cached, so the property works whenever it is first
                // read.
                if (m_renderer == null)
                {
                    m_renderer = GetComponent<UI2DSprite>();
                }

                return m_renderer;
            }
        }
        protected override Sprite CurrentSprite
        {
            get
            {
                return Renderer.sprite2D;
            }

            set
            {
                Renderer.sprite2D = value;
            }
        }

        protected override Material Material
        {
            get
            {
                return Renderer.material;
            }

            set
            {
                Renderer.material = value;
            }
        }
    }
}
