/*
 * When this UI object is pressed, a bullet object with an acceleration mover and a sprite is
 * spawned at the touch point. The bullet flies toward the target using the speeds set in the
 * inspector and destroys itself when it finishes.
 */
using UnityEngine;

namespace DorroNo
{
    public class UITouchShooter : MonoBehaviour
    {
        public Sprite image;
        public Transform target;
        public float accelaration = 100f;
        public float initialVelocity;
        public bool autoRotation;

        protected void OnDestroy()
        {
        }

        protected void OnPress(bool pressed)
        {
            // Releases are ignored, so each press spawns exactly one bullet.
            if (pressed == false)
                return;

            GameObject go = new GameObject("TouchBullet", new[] {typeof(UIAccelerateMovement), typeof(UI2DSprite)});
            // The bullet is parented to this object, so its local position and scale are in this
            // object's space.
            go.transform.parent = gameObject.transform;
            go.layer = gameObject.layer;

            // The touch position is taken through the UI camera into this object's local space.
            Vector2 v = transform.InverseTransformPoint(UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos));

            go.transform.localPosition = v;
            go.transform.localScale = Vector3.one;

            UIAccelerateMovement accelMovement = go.GetComponent<UIAccelerateMovement>();
            accelMovement.accelaration = accelaration;
            accelMovement.initialVelocity = initialVelocity;
            // The target's localPosition is passed as is, which is measured in the target's own
            // parent space.
            accelMovement.target = target.localPosition;
            // The mover is configured right after AddComponent, before it receives its Start, so
            // playOnStart and these values apply from the first frame.
            accelMovement.playOnStart = true;
            // autoRotation follows the inspector flag, and bullets always destroy themselves.
            accelMovement.autoRotation = autoRotation;
            accelMovement.autoDestroy = true;

            UI2DSprite sprite = go.GetComponent<UI2DSprite>();
            sprite.sprite2D = image;
        }
    }
}
