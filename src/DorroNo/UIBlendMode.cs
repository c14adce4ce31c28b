/*
 * Applies a material chosen by blend mode to whichever NGUI sprite or texture widgets sit on the
 * same object. SetBlendMode stores the mode and swaps the material, and OnValidate forces this so
 * inspector edits show at once.
 */
using UnityEngine;

namespace DorroNo
{
    public class UIBlendMode : MonoBehaviour
    {
        public SpriteBlendMode BlendMode;

        protected void Start()
        {
            SetBlendMode(BlendMode, false);
        }

        public void SetBlendMode(SpriteBlendMode blendMode, bool forceMode)
        {
            // Without forceMode, asking for the mode already stored does nothing.
            if (forceMode || blendMode != BlendMode)
            {
                BlendMode = blendMode;
                SetMaterial(SpriteBlendModeEx.GetMaterial(BlendMode));
            }
        }

        private void SetMaterial(Material material)
        {
            // Each of the three widget types that is present gets the same material; absent ones
            // are skipped.
            var sprite2D = GetComponent<UI2DSprite>();

            if (sprite2D != null)
            {
                sprite2D.material = material;
            }

            var atlasSprite = GetComponent<UISprite>();

            if (atlasSprite != null)
            {
                atlasSprite.material = material;
            }

            var sprite = GetComponent<UITexture>();

            if (sprite != null)
            {
                sprite.material = material;
            }
        }

        protected void OnValidate()
        {
            SetBlendMode(BlendMode, true);
        }
    }
}
