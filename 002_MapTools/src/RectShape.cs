using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

/// <summary>
/// Rectangle shape class for collision detection. 
/// </summary>
public class RectShape : CollisionShape
{
    /// <summary>
    /// Index order: 0 is (0,-1), 1 is (1,0), 2 is (-1,0), 3 is (0,1). RejiggerShape relies on these
    /// positions.
    /// </summary>
    private List<Vector2> m_possibleEscapeVectors;
    private List<Vector2> m_BannedEscapes;

    public Vector2 Position;
    public Vector2 Size;

    /// <summary>
    /// Creates a new rectangle collision shape centered around the center of the given rectangle with the width and height of the
    /// rectangle
    /// </summary>
    /// <param name="r">Rectangle representing the shape that we want to collide</param>
    public RectShape(Rectangle r)
    {        
        this.Position = new Vector2(r.Center.X, r.Center.Y);
        this.Size = new Vector2(r.Width, r.Height);
        m_possibleEscapeVectors = new List<Vector2>();
        m_possibleEscapeVectors.Add(new Vector2(0, -1));
        m_possibleEscapeVectors.Add(new Vector2(1, 0));
        m_possibleEscapeVectors.Add(new Vector2(-1, 0));
        m_possibleEscapeVectors.Add(new Vector2(0, 1));
        m_BannedEscapes = new List<Vector2>();
    }

    /// <summary>
    /// Sets up the new shape based on the given rectangle
    /// </summary>
    /// <param name="r">rectangle representing the shape that we wish to collide</param>
    public void ReInit(Rectangle r)
    {
        this.Position = new Vector2(r.Center.X, r.Center.Y);
        this.Size = new Vector2(r.Width, r.Height);
    }

    /// <summary>
    /// A missing bottom bans (0,1), a missing right bans (-1,0), a missing left bans (1,0), and a
    /// missing top bans (0,-1). Earlier bans are cleared first.
    /// </summary>
    public void RejiggerShape(bool hasTop, bool hasRight, bool hasBottom, bool hasLeft, Vector2 newPos)
    {
        m_BannedEscapes.Clear();
        this.Position = newPos;
        if (!hasBottom)
        {
            m_BannedEscapes.Add(m_possibleEscapeVectors[3]);
        }
        if (!hasRight)
        {
            m_BannedEscapes.Add(m_possibleEscapeVectors[2]);
        }
        if (!hasLeft)
        {
            m_BannedEscapes.Add(m_possibleEscapeVectors[1]);
        }
        if (!hasTop)
        {
            m_BannedEscapes.Add(m_possibleEscapeVectors[0]);
        }
    }

    public bool CanEscapeOn(Vector2 v)
    {
        // Matches only on exact component equality, so only exact axis unit vectors are ever
        // refused.
        return !m_BannedEscapes.Contains(v);
    }

    public Rectangle BoundingRect
    {
        // Truncates to int. For example, position 10.5 and size 3 give X 9.
        get { return new Rectangle((int)(this.Position.X - this.Size.X / 2.0f), (int)(this.Position.Y - this.Size.Y / 2.0f), (int)this.Size.X, (int)this.Size.Y); }
    }
}
