namespace Core
{
    /// <summary>
    /// Data sent with each press, release and touch event. A struct, so every field that holds one
    /// is usable without being created first.
    /// </summary>
    public struct InputArgs
    {
        /// <summary>
        /// True for a press or touch, false for its release.
        /// </summary>
        public bool IsPressed;

        /// <summary>
        /// The kind of device the input came from.
        /// </summary>
        public InputType InputSource;
    }
}
