using Microsoft.Xna.Framework;

//we keep collision results around so as to avoid reallocating the ram when we can
public class CollisionResult
{
    public bool m_bCollides;
    public Vector2 m_vEscape;
    public CollisionShape m_shape;

    public CollisionResult()
    {
        // Collides defaults to false and the shape to null until Initialize runs.
        this.escapeVector = new Vector2();
    }

    /// <summary>
    /// Results are reused, so every check resets all three fields here first.
    /// </summary>
    public void Initialize()
    {
        this.m_bCollides = false;
        this.m_vEscape = new Vector2();
        this.m_shape = null;
    }

    public bool collides
    {
        get { return m_bCollides; }
        set { m_bCollides = value; }
    }

    public Vector2 escapeVector
    {
        get { return m_vEscape; }
        set { m_vEscape = value; }
    }

    public CollisionShape Shape
    {
        get { return m_shape; }
        set { m_shape = value; }
    }
}
