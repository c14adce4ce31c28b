/*
 * Adapts XSpritePlayer to a SpriteRenderer by routing its sprite and material properties to the
 * renderer on the same object. The renderer is looked up on first access and cached.
 */
using UnityEngine;

namespace DorroNo {
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpritePlayer : XSpritePlayer {
        SpriteRenderer m_renderer;

        public SpriteRenderer Renderer {
            get {
                if (m_renderer == null)
                {
                    m_renderer = GetComponent<SpriteRenderer>();
                }
                return m_renderer;
            }
        }

        protected override Sprite CurrentSprite
        {
            get {
                return Renderer.sprite;
            }
            set {
                Renderer.sprite = value;
            }
        }

        protected override Material Material {
            get {
                // Renderer.material gives this renderer its own material instance rather than the
                // shared one.
                return Renderer.material;
            }
            set {
                Renderer.material = value;
            }
        }
    }
}
