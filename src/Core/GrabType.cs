namespace Core
{
    /// <summary>
    /// How an interactable is picked up: by touching it, pointing at it, from a distance or through a trigger volume.
    /// </summary>
    public enum GrabType
    {
        Overlap,
        PointAt,
        Distance,
        Trigger
    }
}
