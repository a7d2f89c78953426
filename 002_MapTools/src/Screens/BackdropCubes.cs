/*
 * Animated backdrop of a 26 by 14 grid of instanced cubes that bob in depth at random speeds. The
 * constructor builds the grid and calls SetState, which saves the shared GeometricPrimitive
 * lighting values and replaces them with backdrop lighting. RestoreState puts the saved values
 * back. Update rebuilds the instance list from the moving matrices, and Draw renders it from a
 * fixed camera.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Primitives3D;
using Renderer3D;
using RenderLibrary;
using MathTools;

namespace Screens
{
    public class BackdropCubes
    {
        const int WIDTH = 26;
        const int HEIGHT = 14;
        Matrix[] m_blockInsts;
        float[] m_timers;
        float[] m_speeds;
        ShapeInstanceHandler m_shapeInstancer;
        GraphicsDevice m_device;
        
        //Save older information for others
        Color m_PreservedAmbient;
        int m_PreservedDiffPower;
        int m_PreservedSpecPow;
        int m_PreservedSpecIntensity;
        int m_PreservedRenderStyle;
        Color m_PreservedLightColor;

        public BackdropCubes(GraphicsDevice d)
        {
            m_device = d;
            m_shapeInstancer = new ShapeInstanceHandler(0, new CubePrimitive(d, 1));

            //Load in the blocky instances
            m_blockInsts = new Matrix[WIDTH * HEIGHT];
            m_timers = new float[WIDTH * HEIGHT];
            // SetState runs once here, so the saved lighting is whatever was active at
            // construction, and the backdrop lighting stays until RestoreState is called.
            SetState();

            //Make movement random speeds/angles -- values
            m_speeds = new float[WIDTH * HEIGHT];
            for (int i = 0; i < WIDTH; i++)
            {
                for (int j = 0; j < HEIGHT; j++)
                {
                    // Cell (i, j) lives at index i + j * WIDTH; each gets a bob speed of 1 to 4
                    // radians per second and a random starting phase.
                    m_speeds[i + j * WIDTH] = RandomGen.GetRand(1f, 4f);
                    m_timers[i + j * WIDTH] = RandomGen.GetRand(0f, 2 * MathHelper.Pi);
                    m_blockInsts[i + j * WIDTH] = Matrix.CreateTranslation(i, j, 0.5f * (float)Math.Sin(m_timers[i + j * WIDTH]));
                    // The fourth column is overwritten with fixed values carried into each
                    // instance; Update changes only M43, so these stay.
                    m_blockInsts[i + j * WIDTH].M14 = 0.3f;
                    m_blockInsts[i + j * WIDTH].M24 = 0.6f;
                    m_blockInsts[i + j * WIDTH].M34 = 0.9f;
                    m_blockInsts[i + j * WIDTH].M44 = 2;
                    
                    m_shapeInstancer.AddRegisteredShape(m_blockInsts[i + j * WIDTH]);
                }
            }
        }

        public void RestoreState()
        {
            //Restore old data
            GeometricPrimitive.AmbientColor = m_PreservedAmbient;
            GeometricPrimitive.DiffusePower = m_PreservedDiffPower;
            GeometricPrimitive.SpecularPow = m_PreservedSpecPow;
            GeometricPrimitive.SpecularIntensity = m_PreservedSpecIntensity;
            GeometricPrimitive.LightColor = m_PreservedLightColor;
        }

        /// <summary>
        /// Calling this again without RestoreState in between overwrites the saved lighting with
        /// the backdrop values.
        /// </summary>
        public void SetState()
        {
            //Save old data
            m_PreservedAmbient = GeometricPrimitive.AmbientColor;
            m_PreservedDiffPower = GeometricPrimitive.DiffusePower;
            m_PreservedSpecPow = GeometricPrimitive.SpecularPow;
            m_PreservedSpecIntensity = GeometricPrimitive.SpecularIntensity;
            m_PreservedLightColor = GeometricPrimitive.LightColor;

            GeometricPrimitive.AmbientColor = Color.DarkBlue;
            GeometricPrimitive.DiffusePower = 10;
            GeometricPrimitive.SpecularPow = 1;
            GeometricPrimitive.SpecularIntensity = 5;
            GeometricPrimitive.LightColor = Color.LightGoldenrodYellow;
        }

        public void Update(TimeTracker gameTime)
        {
            // The instance list is cleared and refilled every frame with the updated matrices.
            m_shapeInstancer.ClearList();
            for (int i = 0; i < m_blockInsts.Length; i++)
            {
                m_timers[i] += m_speeds[i] * gameTime.FractionOfSecond;

                // Depth swings between -0.5 and 0.5 around the grid plane.
                m_blockInsts[i].M43 = 0.5f * (float)Math.Sin(m_timers[i]);
                
                m_shapeInstancer.AddRegisteredShape(m_blockInsts[i]);
            }
        }

        public void Draw(TimeTracker gameTime)
        {
            //Create the view/projection
            Vector3 camPos = new Vector3(13, 7, 6);
            // The camera sits 6 units in front of a point near the grid's center and looks
            // straight at it.
            Matrix view = Matrix.CreateLookAt(camPos, new Vector3(13, 7, 0), Vector3.Up);
            Matrix projection = Matrix.CreatePerspectiveFieldOfView((float)Math.PI / 2,
                                                                       m_device.Viewport.AspectRatio,
                                                                       1, 10000);

            // Blend and depth states are set explicitly so that state left by other drawing does
            // not affect the opaque, depth-tested cubes.
            m_device.BlendState = BlendState.Opaque;
            m_device.DepthStencilState = DepthStencilState.Default;
            m_shapeInstancer.Draw(view, projection, camPos);
        }
    }
}
