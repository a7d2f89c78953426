using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Renderer
{
    /// <summary>
    /// A texture placed in 2D screen space (centre origin, +Y down), drawn centred on Position
    /// at SurfaceScale pixels.
    /// </summary>
    public class SpriteInstance
    {
        private Texture2D m_texture;
        private float m_fDepth;

        public SpriteInstance(Texture2D texture, Vector2 pos, float depth)
        {
            m_texture = texture;
            m_fDepth = depth;
            Position = pos;
            SurfaceScale = new Vector2(texture.Width, texture.Height);
        }

        public Vector2 Position { get; set; }

        /// <summary>
        /// The drawn size in pixels; starts at the texture's size.
        /// </summary>
        public Vector2 SurfaceScale { get; set; }

        /// <summary>
        /// The drawn width in pixels.
        /// </summary>
        public float WidthScale
        {
            get { return SurfaceScale.X; }
        }

        public Texture2D GetSpriteImage()
        {
            return m_texture;
        }

        public void Draw(TimeTracker gameTime)
        {
            SceneRenderer.DrawSprite(m_texture, Position, SurfaceScale, m_fDepth);
        }
    }
}
