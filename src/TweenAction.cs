/// <summary>
/// What SpineTweener plays: fade the skeleton's alpha to 1 or to 0.
/// </summary>
public enum TweenAction
{
    FadeIn,
    FadeOut,
}
