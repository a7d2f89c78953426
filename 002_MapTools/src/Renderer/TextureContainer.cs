using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Renderer
{
    /// <summary>
    /// Loads each texture once by content name and hands out sprites of it.
    /// </summary>
    public static class TextureContainer
    {
        private static ContentManager m_content;
        private static Dictionary<string, Texture2D> m_textures;

        public static void Initialize(GraphicsDevice device, ContentManager content)
        {
            m_content = content;
            m_textures = new Dictionary<string, Texture2D>();
        }

        public static Texture2D GetTexture(string name)
        {
            Texture2D texture;
            if (!m_textures.TryGetValue(name, out texture))
            {
                texture = m_content.Load<Texture2D>(name);
                m_textures[name] = texture;
            }
            return texture;
        }

        public static SpriteInstance GetSprite(string name, Vector2 pos, float depth)
        {
            return new SpriteInstance(GetTexture(name), pos, depth);
        }
    }
}
