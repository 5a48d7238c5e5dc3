namespace Survive
{
    /// <summary>
    /// Current activity status of the game screen.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// Screen is animating onto the display.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        /// <summary>
        /// Screen is fully off the display.
        /// </summary>
        Hidden,
    }
}
