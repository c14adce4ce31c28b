/*
 * Puts a Unity sprite into a named slot of the sibling SkeletonAnimation's skeleton. This happens
 * at Start when AttachOnStart is set, or on demand through UpdateAttachment. Attach builds a
 * region attachment from the sprite. It applies Angle and the X/Y offset only when they differ
 * from zero, then recalculates the region's offsets. In the editor, OnValidate checks that the
 * sprite texture can be read when the skeleton uses premultiplied-alpha vertex colours.
 */
using Spine.Unity;
using Spine.Unity.Modules;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;

namespace DorroNo {
    [RequireComponent(typeof(SkeletonAnimation))]
    public class SpineSpriteAttachment : MonoBehaviour {
        public bool AttachOnStart   = false;
        public Sprite Image;
        [SpineSlot]
        public string SlotName;

        public float Angle          = 0;
        public float X              = 0;
        public float Y              = 0;

        SkeletonAnimation m_renderer;

        public void UpdateAttachment(string slotName, Sprite image)
        {
            SlotName = slotName;
            Image = image;
            Attach();
        }

        protected void Awake()
        {
            // Attach reads this cached reference, so UpdateAttachment depends on Awake having run
            // first.
            m_renderer = GetComponent<SkeletonAnimation>();
        }

        protected void Start()
        {
            if (AttachOnStart)
            {
                Attach();
            }
        }

        protected void OnValidate()
        {
            if (Image == null)
            {
                return;
            }
            var sr = GetComponent<SkeletonAnimation>();
            if (sr.pmaVertexColors)
            {
                try
                {
                    // Reading a pixel throws UnityException when the texture is not read/write
                    // enabled, so this call tests that setting.
                    Image.texture.GetPixel(0, 0);
                }
                catch (UnityEngine.UnityException ex)
                {
                    Debug.LogFormat("Texture of {0} ({1}) is not read/write enabled. " +
                                    "SpriteAttacher requires this in order to work with a SkeletonRenderer " +
                                    "that renders premultiplied alpha. Please check the texture settings.",
                                    Image.name, Image.texture.name);
                    throw ex;
                }
            }
        }

        void Attach()
        {
            if (Image == null || string.IsNullOrEmpty(SlotName))
            {
                return;
            }
            var region = m_renderer.skeleton.AttachUnitySprite(SlotName, Image, "Spine/Skeleton", true);
            if (!Mathf.Approximately(Angle, 0))
            {
                region.SetRotation(Angle);
            }
            if (!Mathf.Approximately(X, 0) || !Mathf.Approximately(Y, 0))
            {
                region.SetPositionOffset(X, Y);
            }
            // Runs after rotation and offset are set, so the region's vertex offsets include both.
            region.UpdateOffset();
        }
    }
}
