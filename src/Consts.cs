/// <summary>
/// Shared constants of the tutorial popups.
/// </summary>
public static class Consts
{
    /// <summary>
    /// Fade time of a tutorial popup, the same 0.5 s as DOTweenEx.FadeIn/FadeOut's default.
    /// </summary>
    public const float TutorialPopupFadeTime = 0.5f;
}
