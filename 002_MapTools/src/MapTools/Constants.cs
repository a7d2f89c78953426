namespace MapTools
{
    /// <summary>
    /// Physics in object units (a tile is 100, the player 50x80) per second. A held jump rises
    /// about 2.6 tiles and a tap about 1.6, so platforms two tiles apart can be climbed.
    /// </summary>
    public static class Constants
    {
        public const float GRAVITY = 3000f;

        /// <summary>
        /// Caps every object's speed. Bullets fly at up to 3000, so it must not be lower.
        /// </summary>
        public const float TERMINAL_VELOCITY = 3000f;

        public const float JUMP_VEL = 1000f;

        /// <summary>
        /// Milliseconds that holding jump keeps cancelling part of gravity.
        /// </summary>
        public const int JUMP_HOLD_TIME = 300;

        /// <summary>
        /// Share of gravity left at the start of a held jump; the rest is cancelled, tapering off.
        /// </summary>
        public const float GRAVITY_SCALER = 0.3f;

        public const float PLAYER_ACCEL = 7000f;
        public const float AIR_PLAYER_ACCEL = 4000f;
        public const float MAX_RUN_SPEED = 600f;
        public const float GROUND_FRIC = 3000f;
        public const float AIR_FRIC = 1000f;
    }
}
