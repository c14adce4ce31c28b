using UnityEngine;

namespace DorroNo
{
    public static class SpriteBlendModeEx
    {
        /// <summary>
        /// Normal uses the widget's default material (null); other modes load the material named
        /// "Sprite" + mode, like the "SpriteOutline" material of GameObjectEx.
        /// </summary>
        public static Material GetMaterial(SpriteBlendMode mode)
        {
            if (mode == SpriteBlendMode.Normal)
            {
                return null;
            }
            return ResourceManager.LoadMaterial("Sprite" + mode);
        }
    }
}
