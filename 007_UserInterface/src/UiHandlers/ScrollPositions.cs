namespace UiHandlers
{
    /// <summary>
    /// Where Handler_Workspace scrolls the workspace to when it starts.
    /// </summary>
    public enum ScrollPositions
    {
        Center,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
