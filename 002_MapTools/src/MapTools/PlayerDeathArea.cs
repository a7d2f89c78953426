/*
 * A sized level area that deals 1 damage to any object in collision group 1, treated as a Player,
 * each time it collides with it; drawing and updating only defer to the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MapTools
{
    public class PlayerDeathArea : LevelObject
    {
        public PlayerDeathArea(Vector2 size, ObjectContainer container)
            : base((int)(size.X), (int)(size.Y), true, true, 7, container)
        {
        }


        public override void Collide(CollisionResult r, LevelObject c)
        {
            base.Collide(r, c);

            if (c != null && c.Shape.CollisionGroup == 1)
                ((Player)c).DamagePlayer(1, false, new Vector2(0, 0));
        }

        public override void Draw(TimeTracker gameTime, Matrix view, Matrix projection, Vector3 camPos)
        {
            base.Draw(gameTime, view, projection, camPos);
        }

        public override void Update(TimeTracker gameTime)
        {
            base.Update(gameTime);
        }
    }
}
