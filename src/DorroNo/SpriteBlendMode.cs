namespace DorroNo
{
    /// <summary>
    /// How a sprite is blended; SpriteBlendModeEx gives the material for each mode.
    /// </summary>
    public enum SpriteBlendMode
    {
        Normal,
        Additive,
    }
}
