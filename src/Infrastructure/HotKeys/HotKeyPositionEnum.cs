namespace Jalbebex.Common.Infrastructure.HotKeys
{
    /// <summary>
    /// Where a hot key hint is drawn beside its element.
    /// </summary>
    public enum HotKeyPositionEnum
    {
        Top,
        Left
    }
}
