/*
 * Sets a UITexture's alpha to 0 at Awake. FadeIn and FadeOut pass a 1.0 duration with an OutQuad
 * or InQuart ease to the texture's tween and call the given listener when that tween completes.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DorroNo;

// 
// 对 Raw Image 进行的渐变
// 
[RequireComponent(typeof(UITexture), typeof(TweenAlpha))]
class UITextureFader : MonoBehaviour
{
    UITexture m_texture;

    void Awake()
    {
        m_texture = GetComponent<UITexture>();
        m_texture.alpha = 0;
    }

    public void FadeIn(UnityEngine.Events.UnityAction completeListener)
    {
        m_texture.FadeIn(1.0f, Ease.OutQuad).OnComplete(() =>
        {
            completeListener();
        });
    }

    public void FadeOut(UnityEngine.Events.UnityAction completeListener)
    {
        m_texture.FadeOut(1.0f, Ease.InQuart).OnComplete(() =>
        {
            completeListener();
        });
    }
}
