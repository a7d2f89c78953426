/*
 * Builds a UV sphere with diameter size, centered on the origin. It has a top pole, 11 rings of 24
 * vertices between latitudes 75° and -75°, and a bottom pole, 266 vertices in all. Indices then
 * fan both poles and join neighbouring rings with quads, in the same order as the capsule
 * primitive but without its equator split.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Primitives3D
{
    public class SpherePrimitive : GeometricPrimitive
    {
        public SpherePrimitive(GraphicsDevice graphicsDevice)
            : this(graphicsDevice, 1)
        {
        }

        public SpherePrimitive(GraphicsDevice graphicsDevice, float size)
        {
            int tc = 24;
            Vector3 normal = new Vector3();

            float delta = (float)(2 * Math.PI) / tc;
            float radius = size / 2;

            //top
            AddVertex(new Vector3(0, radius, 0), Vector3.Up);

            for (int i = 1; i < tc / 2; i++)
            {
                // Latitude moves 15° per ring, from 75° at i = 1 to -75° at i = 11. r is the
                // ring's radius on a unit sphere, and the unit normal scaled by radius gives the
                // position.
                var a = MathHelper.PiOver2 - i * delta;
                float y = (float)Math.Sin(a);
                float r = (float)Math.Cos(a);

                for (int j = 0; j < tc; j++)
                {
                    float c = j * delta;

                    normal.X = (float)Math.Cos(c) * r;
                    normal.Y = y;
                    normal.Z = (float)Math.Sin(c) * r;

                    AddVertex(normal * radius, normal);
                }
            }

            //bottom
            AddVertex(new Vector3(0, -radius, 0), Vector3.Down);

            //Indices for the bottom cap
            for (int i = 0; i < tc; i++)
            {
                // CurrentVertex is 266 here: vertex 265 is the bottom pole, and 264 - i walks ring
                // 10 backwards, wrapping at i = 23.
                AddIndex((ushort)(CurrentVertex - 1));
                AddIndex((ushort)(CurrentVertex - 2 - i));
                AddIndex((ushort)(CurrentVertex - 2 - (i + 1) % tc));
            }

            //Middle indices
            for (int i = 0; i < tc / 2 - 2; i++) //north to south
            {
                for (int j = 0; j < tc; j++) //west to east
                {
                    // Ten bands join rings 0 to 10; ring k, column j is vertex 1 + k*24 + j, and
                    // j2 wraps column 23 to 0.
                    int j2 = (j + 1) % tc;
                    AddIndex((ushort)(i * tc + j2 + 1));
                    AddIndex((ushort)(i * tc + j + 1));
                    AddIndex((ushort)((i + 1) * tc + j + 1));

                    AddIndex((ushort)((i + 1) * tc + j2 + 1));
                    AddIndex((ushort)(i * tc + j2 + 1));
                    AddIndex((ushort)((i + 1) * tc + j + 1));
                }
            }

            //Indices for the top cap
            for (int i = 0; i < tc; i++)
            {
                // Fans around vertex 0 over vertices 1 to 24, with the last triangle closing back
                // on vertex 1.
                AddIndex(0);
                AddIndex((ushort)(i + 1));
                AddIndex((ushort)((i + 1) % tc + 1));
            }

            InitializePrimitive(graphicsDevice);
        }
    }
}
