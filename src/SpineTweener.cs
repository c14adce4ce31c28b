/*
 * Fades a SkeletonAnimation's alpha in or out with DOTween, either on Start or through Play with a
 * matching key. Tweens are tagged with this instance's id so that OnRelease can kill them.
 */
using DorroNo;
using DG.Tweening;
using DG.Tweening.Core;
using Spine.Unity;
using UnityEngine;

public class SpineTweener : XBehaviour
{
    public TweenAction Action = TweenAction.FadeIn;

    public SkeletonAnimation Target;
    public float Delay;
    public float Duration = 0.5F;
    public Ease Easing = Ease.OutQuad;
    public bool PlayOnStart;
    public string PlayKey;

    void ActionFadeIn()
    {
        // The fade starts from the current alpha, so going from 0.3 to 1 still takes the full
        // Duration.
        DOSetter<float> set = x => { Target.Skeleton.A = x; };
        DOTween.To(set, Target.Skeleton.A, 1, Duration).SetId(this.GetInstanceID()).SetDelay(Delay).SetEase(Easing);
    }

    void ActionFadeOut()
    {
        DOSetter<float> set = x => { Target.Skeleton.A = x; };
        DOTween.To(set, Target.Skeleton.A, 0, Duration).SetId(this.GetInstanceID()).SetDelay(Delay).SetEase(Easing);
    }

    protected override void OnRelease()
    {
        DOTween.Kill(this.GetInstanceID(), false);
    }

    #region 외부 인터페이스

    public void PlayTweenAction(object action)
    {
        switch ((TweenAction)action)
        {
            case TweenAction.FadeIn:
                ActionFadeIn();
                break;

            case TweenAction.FadeOut:
                ActionFadeOut();
                break;

            default: break;
        }
    }

    /// <summary>
    /// A null key always plays, while a non-null key plays only when it equals PlayKey. Casting a
    /// key that is not a string throws.
    /// </summary>
    public void Play(object key = null)
    {
        if (Target == null)
            return;

        if (key != null && PlayKey != (string)key)
            return;

        PlayTweenAction(Action);
    }
    #endregion

    protected void Start()
    {
        if (PlayOnStart)
        {
            Play();
        }
    }

    protected void OnValidate()
    {
        if (Target == null)
        {
            Target = this.GetComponent<SkeletonAnimation>();
        }
    }

}
