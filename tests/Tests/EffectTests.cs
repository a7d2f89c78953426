using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Primitives3D;
using Renderer3D;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The packed InstancedModel effect, loaded as the game loads it and drawn by the library.
    /// </summary>
    public class EffectTests
    {
        const int SIZE = 64;
        static readonly Color CLEAR = Color.CornflowerBlue;

        /// <summary>Loads the effect from the output's Content folder, draws, reads the pixels back.</summary>
        static Color[] Render(Action<GraphicsDevice> draw)
        {
            return GraphicsFixture.Run(device =>
            {
                GeometricPrimitive.InitEffect(GraphicsFixture.Game.Content.Load<Effect>("InstancedModel"));

                using (RenderTarget2D target = new RenderTarget2D(device, SIZE, SIZE, false, SurfaceFormat.Color, DepthFormat.Depth24))
                {
                    device.SetRenderTarget(target);
                    device.Clear(CLEAR);
                    device.DepthStencilState = DepthStencilState.Default;
                    device.BlendState = BlendState.Opaque;
                    draw(device);
                    device.SetRenderTarget(null);
                    Color[] pixels = new Color[SIZE * SIZE];
                    target.GetData(pixels);
                    return pixels;
                }
            });
        }

        // Seen from off every axis, three faces of a cube at the origin turn toward the camera at
        // different angles and so get different diffuse light, with no specular highlight.
        static readonly Vector3 CAMERA = new Vector3(3, 2, 4);
        static readonly Matrix VIEW = Matrix.CreateLookAt(CAMERA, Vector3.Zero, Vector3.Up);
        static readonly Matrix PROJECTION = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 0.1f, 100);

        [Fact]
        public void ColoredDrawShowsTheCubeTintedAndShadedPerFace()
        {
            Color[] pixels = Render(device =>
            {
                // Disposing one primitive leaves the effect that all of them share.
                new SpherePrimitive(device).Dispose();
                new CubePrimitive(device).Draw(Matrix.Identity, VIEW, PROJECTION, new Color(255, 0, 0), 1, CAMERA);
            });

            Color centre = pixels[SIZE / 2 * SIZE + SIZE / 2];
            Assert.True(centre.R > 150 && centre.G < 30 && centre.B < 30, centre.ToString());
            Assert.Equal(CLEAR, pixels[0]);
            // Three faces, three brightnesses of the same red.
            int shades = pixels.Where(p => p != CLEAR).GroupBy(p => p.R / 8).Count(g => g.Count() > 40);
            Assert.Equal(3, shades);
        }

        [Fact]
        public void InstancedBatchTintsEachInstanceFromItsMatrix()
        {
            Color[] pixels = Render(device =>
            {
                ShapeInstanceHandler batch = new ShapeInstanceHandler(1, new CubePrimitive(device));
                // Two cubes apart along the view's left-right axis: green on one side, blue on the other.
                Vector3 side = Vector3.Normalize(Vector3.Cross(Vector3.Up, CAMERA));
                Matrix left = Matrix.CreateTranslation(-side * 1.2f);
                left.M14 = 0; left.M24 = 1; left.M34 = 0; left.M44 = 1;
                Matrix right = Matrix.CreateTranslation(side * 1.2f);
                right.M14 = 0; right.M24 = 0; right.M34 = 1; right.M44 = 1;
                batch.AddRegisteredShape(left);
                batch.AddRegisteredShape(right);
                batch.Draw(VIEW, PROJECTION, CAMERA);
            });

            Color leftPixel = pixels[SIZE / 2 * SIZE + SIZE / 4];
            Color rightPixel = pixels[SIZE / 2 * SIZE + SIZE * 3 / 4];
            Assert.True(leftPixel.G > 150 && leftPixel.R < 30 && leftPixel.B < 30, leftPixel.ToString());
            Assert.True(rightPixel.B > 150 && rightPixel.R < 30 && rightPixel.G < 30, rightPixel.ToString());
            Assert.Equal(CLEAR, pixels[SIZE / 2 * SIZE + SIZE / 2]);
        }
    }
}
