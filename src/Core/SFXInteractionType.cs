namespace Core
{
    /// <summary>
    /// The interaction a sound effect is played for.
    /// </summary>
    public enum SFXInteractionType
    {
        Select,
        Unselect,
        Highlight,
        Unhighlight
    }
}
