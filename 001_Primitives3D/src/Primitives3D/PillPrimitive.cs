/*
 * Builds a capsule with width size and total height 2 * size. It consists of two 24-segment
 * hemispheres of radius size/2, their centers shifted up and down by size/2, joined by a
 * cylindrical band between their equators. Vertices run from the top pole through 12 rings of 24
 * to the bottom pole, 290 in all. Indices are added afterwards as pole fans and ring-to-ring quads
 * over that order.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Primitives3D
{
    public class PillPrimitive : GeometricPrimitive
    {
        public PillPrimitive(GraphicsDevice graphicsDevice)
            : this(graphicsDevice, 1)
        {
        }

        public PillPrimitive(GraphicsDevice graphicsDevice, float size)
        {
            int tc = 24;
            Vector3 normal = new Vector3();
            Vector3 center = new Vector3(0,size/2.0f,0);

            float delta = (float)(2 * Math.PI) / tc;
            float radius = size / 2;

            //top
            AddVertex(new Vector3(0, radius + size / 2, 0), Vector3.Up);

            // Rings 0 to 5 of the upper half: a falls from 75° to 0° in 15° steps, so the last of
            // these rings is the equator, raised to y = size/2.
            for (int i = 1; i <= tc / 4; i++)
            {
                var a = MathHelper.PiOver2 - i * delta;
                float y = (float)Math.Sin(a);
                float r = (float)Math.Cos(a);

                for (int j = 0; j < tc; j++)
                {
                    float c = j * delta;

                    normal.X = (float)Math.Cos(c) * r;
                    normal.Y = y;
                    normal.Z = (float)Math.Sin(c) * r;

                    AddVertex(normal * radius + center, normal);
                }
            }

            // Starting again at i = tc/4 repeats the equator, this time lowered by size/2. The
            // band from ring 5 to ring 6 becomes the cylinder wall, and rings 6 to 11 descend to
            // -75°.
            for (int i = tc / 4; i < tc / 2; i++)
            {
                var a = MathHelper.PiOver2 - i * delta;
                float y = (float)Math.Sin(a);
                float r = (float)Math.Cos(a);

                for (int j = 0; j < tc; j++)
                {
                    float c = j * delta;

                    normal.X = (float)Math.Cos(c) * r;
                    normal.Y = y;
                    normal.Z = (float)Math.Sin(c) * r;

                    AddVertex(normal * radius - center, normal);
                }
            }

            //bottom
            AddVertex(new Vector3(0, -radius - size / 2, 0), Vector3.Down);

            //Indices for the bottom cap
            for (int i = 0; i < tc; i++)
            {
                // Runs after all vertices are added, so CurrentVertex is 290. Vertex 289 is the
                // bottom pole, 288 - i walks the last ring backwards, and the modulo closes it at
                // i = 23.
                AddIndex((ushort)(CurrentVertex - 1));
                AddIndex((ushort)(CurrentVertex - 2 - i));
                AddIndex((ushort)(CurrentVertex - 2 - (i + 1) % tc));
            }

            //Middle indices
            for (int i = 0; i < tc / 2 - 1; i++) //north to south
            {
                for (int j = 0; j < tc; j++) //west to east
                {
                    // Ring k, column j is vertex 1 + k*24 + j. With i up to 10, 11 bands join
                    // rings 0 to 11, and j2 wraps column 23 back to 0.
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
                // Fans around the top pole (vertex 0) over ring 0, vertices 1 to 24, with the last
                // triangle closing back on vertex 1.
                AddIndex(0);
                AddIndex((ushort)(i + 1));
                AddIndex((ushort)((i + 1) % tc + 1));
            }

            InitializePrimitive(graphicsDevice);
        }
    }
}
