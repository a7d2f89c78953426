namespace Magic
{
    /// <summary>
    /// The frame's particle pass, drawn after the 2D queue. Nothing hands it particles (the
    /// game's particles are QuickParticle objects of the ObjectContainer), so it has nothing
    /// to set up or draw.
    /// </summary>
    public static class ParticleManager
    {
        public static void Initialize()
        {
        }

        public static void Draw(TimeTracker gameTime)
        {
        }
    }
}
