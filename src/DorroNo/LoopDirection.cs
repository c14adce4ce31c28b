namespace DorroNo
{
    /// <summary>
    /// Frame order of the sprite players: first to last, last to first, or there and back.
    /// </summary>
    public enum LoopDirection
    {
        Forward,
        Backward,
        PingPong,
    }
}
