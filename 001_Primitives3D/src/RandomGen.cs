using System;

/// <summary>
/// One shared random source for the library and the game.
/// </summary>
public static class RandomGen
{
    private static Random m_random = new Random();

    /// <summary>
    /// Starts a new sequence from the clock.
    /// </summary>
    public static void Init()
    {
        m_random = new Random();
    }

    /// <summary>
    /// A float from min up to max.
    /// </summary>
    public static float GetRand(float min, float max)
    {
        return min + (float)m_random.NextDouble() * (max - min);
    }

    /// <summary>
    /// An int from min up to but not including maxExclusive.
    /// </summary>
    public static int GetRandInt(int min, int maxExclusive)
    {
        return m_random.Next(min, maxExclusive);
    }
}
