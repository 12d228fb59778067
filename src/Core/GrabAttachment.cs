namespace Core
{
    /// <summary>
    /// How a grabbed object sits in the hand.
    /// </summary>
    public enum GrabAttachment
    {
        KeepOffset,
        AttachToHand
    }
}
