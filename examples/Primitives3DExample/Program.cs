using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Primitives3D;
using Renderer;
using Renderer3D;
using RenderLibrary;
using SceneComponents;
using Screens;

namespace Primitives3DExample
{
    /// <summary>
    /// Draws the library's shapes with the InstancedModel effect in front of the game's BackdropCubes:
    /// six primitives in a row, an instanced batch of spheres below them and an AnimComponentInstance
    /// that walks between two keyframes. Escape quits.
    /// </summary>
    public class ExampleGame : Game
    {
        GraphicsDeviceManager m_graphics;
        TimeTracker m_time;
        int m_sceneTimer;

        List<GeometricPrimitive> m_shapes;
        List<Color> m_tints;
        ShapeInstanceHandler m_batch;
        BackdropCubes m_backdrop;
        AnimComponentInstance m_walker;

        public ExampleGame()
        {
            m_graphics = new GraphicsDeviceManager(this);
            // 32-bit indices and instanced drawing need HiDef.
            m_graphics.GraphicsProfile = GraphicsProfile.HiDef;
            m_graphics.PreferredBackBufferWidth = 1280;
            m_graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            GeometricPrimitive.InitEffect(Content.Load<Effect>("InstancedModel"));
            // AnimComponent meshes its frames on SceneRenderer's device.
            SceneRenderer.Initialize(GraphicsDevice, Content);
            m_time = new TimeTracker();

            // A 4x4x4 voxel box: a brown wall at z = 0 and a red and green stair in front of it.
            ShapeHoldingBigBox box = new ShapeHoldingBigBox(4, 4, 4);
            box.FillArea(0, 16, 0, Color.SaddleBrown);
            for (int x = 0; x < 4; x++)
            {
                for (int z = 1; z < 4 - x; z++)
                {
                    box.SetBlock(x, 0, z, 0, Color.Red);
                }
                box.SetBlock(x, 3 - x, 1, 0, Color.LimeGreen);
            }

            m_shapes = new List<GeometricPrimitive>();
            m_shapes.Add(new CubePrimitive(GraphicsDevice, 1.6f));
            m_shapes.Add(new SpherePrimitive(GraphicsDevice, 1.8f));
            m_shapes.Add(new CylinderPrimitive(GraphicsDevice, 1.4f));
            m_shapes.Add(new PillPrimitive(GraphicsDevice, 0.9f));
            m_shapes.Add(new InvertedCube(GraphicsDevice, 1.6f, 1));
            m_shapes.Add(new ProcessedCubeShape(GraphicsDevice, box, new Vector3(0.4f), false));
            m_tints = new List<Color> { Color.Red, Color.Orange, Color.Yellow, Color.LimeGreen, Color.DeepSkyBlue, Color.White };

            // One instanced draw: the fourth column of each matrix carries its tint and material.
            m_batch = new ShapeInstanceHandler(1, new SpherePrimitive(GraphicsDevice, 0.8f));
            for (int i = 0; i < 8; i++)
            {
                Matrix m = Matrix.CreateTranslation(-7 + 2 * i, 0, 0);
                m.M14 = i / 7f;
                m.M24 = 1 - i / 7f;
                m.M34 = 0.6f;
                m.M44 = 1;
                m_batch.AddRegisteredShape(m);
            }

            // The backdrop's constructor applies its own lighting; put the default lighting back.
            m_backdrop = new BackdropCubes(GraphicsDevice);
            m_backdrop.RestoreState();

            // Two 3x3x1 frames, a cross and a plus, swapped every quarter second.
            ShapeHoldingBigBox cross = new ShapeHoldingBigBox(3, 3, 1);
            ShapeHoldingBigBox plus = new ShapeHoldingBigBox(3, 3, 1);
            for (int k = 0; k < 3; k++)
            {
                cross.SetBlock(k, k, 0, 0, Color.Yellow);
                cross.SetBlock(k, 2 - k, 0, 0, Color.Yellow);
                plus.SetBlock(k, 1, 0, 0, Color.Cyan);
                plus.SetBlock(1, k, 0, 0, Color.Cyan);
            }
            AnimComponent anim = new AnimComponent(new List<ShapeHoldingBigBox> { cross, plus }, 0.25f, true);
            anim.OptimizeFrames(true, 1f);
            m_walker = new AnimComponentInstance("", "", anim, GraphicsDevice, true);
            m_walker.SetKeyedPosition(0, new Vector3(-6, -3.5f, 0));
            m_walker.SetKeyedPosition(2000, new Vector3(6, -3.5f, 0));
        }

        protected override void Update(GameTime gameTime)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                Exit();

            m_time.Update(gameTime);
            m_sceneTimer += m_time.ElapsedMilli;
            m_backdrop.Update(m_time);

            // Walks from the first key to the second and back, every four seconds.
            int t = m_sceneTimer % 4000;
            m_walker.UpdateState(t <= 2000 ? t : 4000 - t, false, null);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            m_backdrop.SetState();
            m_backdrop.Draw(m_time);
            m_backdrop.RestoreState();
            // The backdrop has its own camera; everything else draws over it.
            GraphicsDevice.Clear(ClearOptions.DepthBuffer, Color.Black, 1, 0);

            Vector3 camPos = new Vector3(0, 0, 14);
            Matrix view = Matrix.CreateLookAt(camPos, Vector3.Zero, Vector3.Up);
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, GraphicsDevice.Viewport.AspectRatio, 1, 100);

            Matrix spin = Matrix.CreateFromYawPitchRoll(m_sceneTimer / 1000f, 0.4f, 0);
            for (int i = 0; i < m_shapes.Count; i++)
            {
                // The voxel shape spans 0 to 1.6 on each axis; the others are centred already.
                Matrix centre = i == 5 ? Matrix.CreateTranslation(new Vector3(-0.8f)) : Matrix.Identity;
                Matrix world = centre * spin * Matrix.CreateTranslation(-7.5f + 3 * i, 3, 0);
                m_shapes[i].Draw(world, view, projection, m_tints[i], 1, camPos);
            }

            m_batch.Draw(view, projection, camPos);
            m_walker.OptimizedObj().Draw(m_walker.WorldMatrix, view, projection, 0, camPos);
            base.Draw(gameTime);
        }
    }

    static class Program
    {
        static void Main()
        {
            using (ExampleGame game = new ExampleGame())
                game.Run();
        }
    }
}
