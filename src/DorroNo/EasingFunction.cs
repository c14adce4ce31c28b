namespace DorroNo
{
    /// <summary>
    /// Easing curves for code-driven motion (UIBezierMovement). A Function maps progress value
    /// (0..1) to a point between start and end.
    /// </summary>
    public static class EasingFunction
    {
        public enum Ease
        {
            InCubic,
            OutQuad,
        }

        public delegate float Function(float start, float end, float value);

        public static float EaseInCubic(float start, float end, float value)
        {
            end -= start;
            return end * value * value * value + start;
        }

        public static float EaseOutQuad(float start, float end, float value)
        {
            end -= start;
            return -end * value * (value - 2f) + start;
        }

        public static Function GetEasingFunction(Ease easingFunction)
        {
            switch (easingFunction)
            {
                case Ease.InCubic:
                    return EaseInCubic;

                case Ease.OutQuad:
                default:
                    return EaseOutQuad;
            }
        }
    }
}
