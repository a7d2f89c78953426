using System;
using Microsoft.Xna.Framework;

/// <summary>
/// Base class for collision shapes. A collision shape represents some kind of closed shape in some dimensional space that
/// can escape from any other collision shape without us using bery slow math like the separating axis test or simplex.
/// The list of shapes contained here isn't all inclusive, only having one shape local to overhead view because
/// this game doesn't use a rotating perspective, but other shapes can and should be implemented when accurate
/// rotation of shape is necessary (like a sword)
/// </summary>
public class CollisionShape
{
    /// <summary>
    /// Figures out a collision response between two rect shapes. What is filled in is the base vector that represents
    /// the collision escape for shape "shape1". If shape1 isn't moving, then we just
    /// assume it moves slightly to the right so that we can still work out an escape.
    /// </summary>
    /// <param name="shape1">Shape that we wish to escape shape2 using this elegant frictionless collision system</param>
    /// <param name="shape2">Shape that is coliliding with shape1, but isn't setup to escape, I know cold, but it's just math.</param>
    /// <param name="vel"> The velocity with which the two collided. If 1 is moving to the right collision response is 100%
    /// in the x direction, unless shape2 has a wall or two to the right (or left if it is moving left) </param>
    /// <param name="calcEscape">If we want to calculate the escape vector between these two shapes then set this to true, otherwise
    /// we just want to do a collision detect and we dont care about the escape vector </param>
    /// <param name="r">CollisionResult object which will be filled with the results of this collision between shape1 and shape2</param>
    public static void CheckCollision(RectShape shape1, RectShape shape2, Vector2 vel, bool calcEscape, CollisionResult r)
    {
        // Starts as colliding; only the separation test or a failed escape clears it.
        r.Initialize();
        r.collides = true;
        Vector2 center1 = shape1.Position;
        Vector2 center2 = shape2.Position;

        // Overlap test on the absolute centre distance against half the summed sizes. Equal values
        // still collide: sizes 100 and 100 with centres 100 apart collide.
        Vector2 totalVec = center1 - center2;
        totalVec.X = Math.Abs(totalVec.X);
        totalVec.Y = Math.Abs(totalVec.Y);
        Vector2 sizes = shape2.Size + shape1.Size;
        sizes = sizes / 2.0f;

        if (totalVec.X > sizes.X || totalVec.Y > sizes.Y)
        {
            r.collides = false;
            return;
        }

        // A shape at rest is treated as moving slightly right, so an escape direction exists.
        if (vel.X == 0 && vel.Y == 0)
        {
            vel.X = .01f;
        }
        // With calcEscape false, the result reports a collision with a zero escape.
        if (calcEscape)
        {
            // Overlap depth per axis. For example, a half-sum of 100 and a distance of 30 give 70.
            Vector2 escape = sizes - totalVec;
            // When shape1 is behind shape2 and moving toward it, the depth grows to reach shape2's
            // far side. For example, 100 + 30 = 130 instead of 70, so the push goes forward
            // through the block.
            if (vel.Y > 0  && shape1.Position.Y < shape2.Position.Y )
            {
                escape.Y = sizes.Y + totalVec.Y;
            }
            else if (vel.Y < 0 && shape1.Position.Y > shape2.Position.Y)
            {
                escape.Y = sizes.Y + totalVec.Y;
            }


            //edge consideration
            if (vel.X > 0 && shape1.Position.X < shape2.Position.X)
            {
                escape.X = sizes.X + totalVec.X;
            }
            else if (vel.X < 0 && shape1.Position.X > shape2.Position.X)
            {
                escape.X = sizes.X+totalVec.X;
            }


            // Decides which axis has the deeper escape.
            bool xLarger = escape.X > escape.Y;

            bool escaped = false;
            // The vertical escape, along vel.Y, is tried first and only if not banned. The extra
            // .01 leaves a gap, since touching still counts as a collision.
            if (vel.Y > 0)
            {
                if (shape1.CanEscapeOn(new Vector2(0, 1)))
                {
                    r.escapeVector = new Vector2(0, escape.Y + .01f);
                    escaped = true;
                }
            }
            
            else if (vel.Y < 0)
            {
                if (shape1.CanEscapeOn(new Vector2(0, -1)))
                {
                    r.escapeVector = new Vector2(0, -(escape.Y + .01f));
                    escaped = true;
                }
            }


            // When the vertical push worked but X is not deeper, the shallower horizontal push
            // replaces it if allowed. With vel.X zero, the vertical push is kept.
            if (!xLarger && escaped)
            {
                //lets reset it
                if (vel.X > 0)
                {
                    if (shape1.CanEscapeOn(new Vector2(1, 0)))
                    {
                        r.escapeVector = new Vector2(escape.X + .01f, 0);
                        escaped = true;
                    }
                }
                else if (vel.X < 0)
                {
                    if (shape1.CanEscapeOn(new Vector2(-1, 0)))
                    {
                        r.escapeVector = new Vector2(-(escape.X + .01f), 0);
                        escaped = true;
                    }
                }
            }
            else if (!escaped)
            {
                if (vel.X > 0)
                {
                    if (shape1.CanEscapeOn(new Vector2(1, 0)))
                    {
                        r.escapeVector = new Vector2(escape.X + .01f, 0);
                        escaped = true;
                    }
                }
                else if (vel.X < 0)
                {
                    if (shape1.CanEscapeOn(new Vector2(-1, 0)))
                    {
                        r.escapeVector = new Vector2(-(escape.X + .01f), 0);
                        escaped = true;
                    }
                }

                if (!escaped)
                {
                    r.collides = false;
                }
            }
        }    
    }

    /// <summary>
    /// Create a vector projection of one vector onto another unit vector
    /// </summary>
    /// <param name="vSrc">Source vector that we pretend is centered on the origin (it doesnt need to start at the origin tho, who cares)</param>
    /// <param name="uUnitOnto">the unit vector to project vSrc onto, doesn't need to start at the origin </param>
    public static float ProjectVector(Vector2 vSrc, Vector2 uUnitOnto)
    {
        // Gives the projected length only when uUnitOnto has length 1.
        return Vector2.Dot(vSrc, uUnitOnto);
    }

    /// <summary>
    /// Checks collision between two generic shapes. We cant assume that we're only gonna use one shape type right?
    /// </summary>
    /// <param name="shape1">Moving shape that we want to check, will fill in CollisionResult object with that shapes escape if we want it to</param>
    /// <param name="shape2">Shape that collided with shape1, this function won't however figure out an escape for this shape. We assume that shape 2 is a block</param>
    /// <param name="vel">Velocity that shape 1 was traveling before it ran into shape 2. If it isn't traveling anywhere, then we
    /// stil check for collision but we make sure shape2 is a shape we can make an escape from, because we wouldn't know how to escape when not moving</param>
    /// <param name="calcEscape">Whether or not we will fill the collision Results object or just check for collision</param>
    /// <param name="r">Collision Result object that we'll fill in if this collision was succesful.</param>
    public static void CheckCollision(CollisionShape shape1, CollisionShape shape2, Vector2 vel, bool calcEscape, CollisionResult r)
    {
        // Any pair other than two rectangles leaves r untouched.
        if (shape1 is RectShape && shape2 is RectShape)
        {
            CheckCollision((RectShape)shape1, (RectShape)shape2, vel, calcEscape, r);
        }      
    }


    /// <summary>
    /// These objects have a little thing we call collision groups so that we can not check collision on certain objects, and don't
    /// waste so much memory. Im more of the opinion that almost nothing in a level should have this property
    /// outside of level terrain because we dont want items to clip through, but stuff also probably wont slide
    /// through the intended level (unless they destroy it, once again ¯\_(ツ)_/¯)
    /// </summary>
    protected int m_iCollisionGroup;

    public int CollisionGroup
    {
        get { return m_iCollisionGroup; }
        set { m_iCollisionGroup = value; }
    }
}
