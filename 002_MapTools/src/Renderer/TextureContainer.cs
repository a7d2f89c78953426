using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Renderer
{
    /// <summary>
    /// Loads textures by content name (the ContentManager keeps each one loaded once) and hands
    /// out sprites of them.
    /// </summary>
    public static class TextureContainer
    {
        private static ContentManager m_content;

        public static void Initialize(GraphicsDevice device, ContentManager content)
        {
            m_content = content;
        }

        public static Texture2D GetTexture(string name)
        {
            return m_content.Load<Texture2D>(name);
        }

        public static SpriteInstance GetSprite(string name, Vector2 pos, float depth)
        {
            return new SpriteInstance(GetTexture(name), pos, depth);
        }
    }
}
