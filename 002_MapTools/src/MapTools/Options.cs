namespace MapTools
{
    /// <summary>
    /// Game modes. ScoreScreen, LevelSelector and SaveManager use the numbers directly.
    /// </summary>
    public static class Options
    {
        public const int STANDARD = 0;
        public const int AUTOSCROLL = 1;
        public const int ZOMBIE = 2;
    }
}
