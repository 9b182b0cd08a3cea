namespace GooglePlayGames.BasicApi
{

    /// <summary>
    /// Values match the Android Gravity constants, so they must not change.
    /// </summary>
    public enum Gravity
    {
        TOP = 48, // Push object to the top of its container.
        BOTTOM = 80, // Push object to the bottom of its container.
        LEFT = 3, // Push object to the left of its container.
        RIGHT = 5, // Push object to the right of its container.
        CENTER_HORIZONTAL = 1,   // Place object in the horizontal center of its container.
    }
}
