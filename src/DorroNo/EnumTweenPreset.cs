namespace DorroNo
{
    /// <summary>
    /// Preset selector of TweenPlayer; no preset is named by the code (TweenPlayer always plays
    /// the teleport tween).
    /// </summary>
    public enum EnumTweenPreset
    {
    }
}
