using Microsoft.Xna.Framework;

/// <summary>
/// The time of the last frame, as whole milliseconds and as a fraction of a second.
/// </summary>
public class TimeTracker
{
    /// <summary>
    /// Milliseconds cut off ElapsedMilli, carried into the next frame so timers built from
    /// ElapsedMilli keep up with real time (16.67 ms frames give 16, 17, 17, ...).
    /// </summary>
    private double m_dCarriedMilli;

    public int ElapsedMilli { get; private set; }

    public float FractionOfSecond { get; private set; }

    public void Update(GameTime gameTime)
    {
        double milli = gameTime.ElapsedGameTime.TotalMilliseconds + m_dCarriedMilli;
        ElapsedMilli = (int)milli;
        m_dCarriedMilli = milli - ElapsedMilli;
        FractionOfSecond = (float)gameTime.ElapsedGameTime.TotalSeconds;
    }
}
