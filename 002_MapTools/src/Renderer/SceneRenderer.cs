using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Renderer
{
    /// <summary>
    /// Holds the device and scene content, and the frame's 2D queue: text and sprites queued
    /// while the screens draw, in screen-centred coordinates (+Y down) under the 2D camera.
    /// RenderScene draws the queue over the 3D scene, larger depth on top; EndRendering empties it.
    /// </summary>
    public static class SceneRenderer
    {
        private class QueuedDraw
        {
            public Texture2D Texture;
            public SpriteFont Font;
            public string Text;
            public Vector2 Position;
            public Vector2 Origin;
            public Vector2 Scale;
            public Color Color;
            public float Depth;
            public int Order;
        }

        private static GraphicsDevice m_device;
        private static ContentManager m_content;
        private static SpriteBatch m_spriteBatch;
        private static List<QueuedDraw> m_queue;

        private static Vector2 m_cameraPos;
        private static Matrix m_cameraMatrix;
        private static int m_effectMode;

        public static void Initialize(GraphicsDevice device, ContentManager content)
        {
            m_device = device;
            m_content = content;
            m_spriteBatch = new SpriteBatch(device);
            m_queue = new List<QueuedDraw>();
            m_effectMode = 0;
            MoveCamera(Vector2.Zero, 0, 1);
        }

        public static GraphicsDevice GetGraphicsDevice()
        {
            return m_device;
        }

        public static ContentManager GetContentManager()
        {
            return m_content;
        }

        /// <summary>
        /// The back buffer's size in pixels.
        /// </summary>
        public static Vector2 GetScreenDim()
        {
            return new Vector2(m_device.PresentationParameters.BackBufferWidth,
                m_device.PresentationParameters.BackBufferHeight);
        }

        public static Vector2 GetCameraPosition()
        {
            return m_cameraPos;
        }

        /// <summary>
        /// Puts the 2D camera's centre at pos, turned by rotation (radians) and magnified by zoom.
        /// </summary>
        public static void MoveCamera(Vector2 pos, float rotation, float zoom)
        {
            m_cameraPos = pos;
            Vector2 half = GetScreenDim() / 2f;
            m_cameraMatrix = Matrix.CreateTranslation(-pos.X, -pos.Y, 0) * Matrix.CreateRotationZ(rotation)
                * Matrix.CreateScale(zoom, zoom, 1) * Matrix.CreateTranslation(half.X, half.Y, 0);
        }

        /// <summary>
        /// Each font is loaded from Content/fonts/&lt;name&gt; on first use; the ContentManager keeps it.
        /// </summary>
        private static SpriteFont GetFont(fonts font)
        {
            return m_content.Load<SpriteFont>("fonts/" + font.ToString());
        }

        private static void Queue(QueuedDraw draw)
        {
            draw.Order = m_queue.Count;
            m_queue.Add(draw);
        }

        /// <summary>
        /// Queues text with its top-left corner at pos.
        /// </summary>
        public static void DrawString(fonts font, string text, Vector2 pos, Color color, Vector2 scale, float depth)
        {
            Queue(new QueuedDraw { Font = GetFont(font), Text = text, Position = pos, Origin = Vector2.Zero,
                Scale = scale, Color = color, Depth = depth });
        }

        public static void DrawString(fonts font, string text, Vector2 pos, Color color, float depth)
        {
            DrawString(font, text, pos, color, Vector2.One, depth);
        }

        /// <summary>
        /// Queues text with the centre of its measured size at pos.
        /// </summary>
        public static void DrawStringCentered(fonts font, string text, Vector2 pos, Color color, Vector2 scale, float depth)
        {
            SpriteFont spriteFont = GetFont(font);
            Queue(new QueuedDraw { Font = spriteFont, Text = text, Position = pos, Origin = spriteFont.MeasureString(text) / 2f,
                Scale = scale, Color = color, Depth = depth });
        }

        public static void DrawStringCentered(fonts font, string text, Vector2 pos, Color color, float depth)
        {
            DrawStringCentered(font, text, pos, color, Vector2.One, depth);
        }

        /// <summary>
        /// The text is copied, so the caller may change the builder afterwards.
        /// </summary>
        public static void DrawStringCentered(fonts font, StringBuilder text, Vector2 pos, Color color, Vector2 scale, float depth)
        {
            DrawStringCentered(font, text.ToString(), pos, color, scale, depth);
        }

        /// <summary>
        /// Queues a texture centred on pos, drawn size pixels large.
        /// </summary>
        public static void DrawSprite(Texture2D texture, Vector2 pos, Vector2 size, float depth)
        {
            Queue(new QueuedDraw { Texture = texture, Position = pos, Origin = new Vector2(texture.Width, texture.Height) / 2f,
                Scale = size / new Vector2(texture.Width, texture.Height), Color = Color.White, Depth = depth });
        }

        public static void Update(TimeTracker gameTime)
        {
        }

        /// <summary>
        /// Selects a full-screen effect; mode 0, the only one, draws the scene as it is.
        /// </summary>
        public static void SetEffect(int mode)
        {
            m_effectMode = mode;
        }

        public static int GetEffectMode()
        {
            return m_effectMode;
        }

        /// <summary>
        /// Draws the queue over what the screens drew in 3D, smaller depth first (equal depths
        /// in the order queued), then gives the 3D passes back their depth test and opaque blending.
        /// </summary>
        public static void RenderScene()
        {
            m_queue.Sort((a, b) => a.Depth != b.Depth ? a.Depth.CompareTo(b.Depth) : a.Order.CompareTo(b.Order));

            m_spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp,
                DepthStencilState.None, RasterizerState.CullCounterClockwise, null, m_cameraMatrix);
            foreach (QueuedDraw draw in m_queue)
            {
                if (draw.Texture != null)
                {
                    m_spriteBatch.Draw(draw.Texture, draw.Position, null, draw.Color, 0, draw.Origin, draw.Scale, SpriteEffects.None, 0);
                }
                else
                {
                    m_spriteBatch.DrawString(draw.Font, draw.Text, draw.Position, draw.Color, 0, draw.Origin, draw.Scale, SpriteEffects.None, 0);
                }
            }
            m_spriteBatch.End();

            m_device.DepthStencilState = DepthStencilState.Default;
            m_device.BlendState = BlendState.Opaque;
        }

        public static void EndRendering()
        {
            m_queue.Clear();
        }
    }
}
