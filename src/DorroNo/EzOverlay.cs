/*
 * Dims the space behind a panel with a sprite whose alpha is faded through FadeTo. Clicks on the
 * sprite are forwarded as an OnTapOverlay message, which EzPopup uses to close on tap.
 */
using DG.Tweening;
using UnityEngine;

namespace DorroNo
{
    [RequireComponent(typeof(UISprite))]
    public class EzOverlay : EzControl
    {
        private UISprite m_sprite;
        [Range(0.001f, 1.0f)]
        public float FromAlpha = 0.01f;
        public float ToAlpha = 0.5f;
        public float FadeDelay = 0.5f;

        public void FadeIn()
        {
            m_sprite.FadeTo(new TweenArg<float>(ToAlpha, FromAlpha, FadeDelay, 0.5f, Ease.OutQuad, 1, null));
        }

        protected override void OnInit()
        {
            m_sprite = GetComponent<UISprite>();
        }

        protected void OnClick()
        {
            // BroadcastMessage reaches the parent panel and all its descendants, including the
            // popup or dialog placed under it.
            transform.parent.BroadcastMessage("OnTapOverlay", SendMessageOptions.DontRequireReceiver);
        }
    }
}
