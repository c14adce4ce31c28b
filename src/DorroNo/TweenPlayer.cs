/*
 * Plays the teleport animation on Target once when the component starts, with no completion
 * callback; Preset is not read here.
 */
using UnityEngine;

namespace DorroNo
{
    public class TweenPlayer : MonoBehaviour
    {
        public UIWidget Target;
        public EnumTweenPreset Preset;

        protected void Start()
        {
            Target.TweenTeleport();
        }
    }
}
