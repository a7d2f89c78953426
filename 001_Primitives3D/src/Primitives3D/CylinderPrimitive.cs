/*
 * Builds a 24-sided cylinder centered on the origin, with diameter and height both equal to size,
 * flat caps and a smooth side. Each angular step adds four vertices at the same point pair, so the
 * caps and the side can carry different normals. The index loop then fans both caps and stitches
 * each step's side vertices to the next step's.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Primitives3D
{
    public class CylinderPrimitive : GeometricPrimitive
    {
        public CylinderPrimitive(GraphicsDevice graphicsDevice)
            : this(graphicsDevice, 1)
        {
        }

        public CylinderPrimitive(GraphicsDevice graphicsDevice, float size)
        {
            int tc = 24; //tesselation count
            float radius = size / 2;
            float delta = (float)(2 * Math.PI)/ tc;

            //Four vertices per step
            for (int i = 0; i < tc; i++)
            {
                float a = i * delta;
                float x = (float)Math.Cos(a) * radius;
                float y = (float)Math.Sin(a) * radius;

                // Offsets within a step: 0 is the top-cap vertex facing up, 1 and 2 are side
                // vertices with a radial normal, and 3 is the bottom-cap vertex facing down.
                AddVertex(new Vector3(x, radius, y), Vector3.Up);
                AddVertex(new Vector3(x, radius, y), new Vector3(x,0,y));
                AddVertex(new Vector3(x, -radius, y), new Vector3(x, 0, y));
                AddVertex(new Vector3(x, -radius, y), Vector3.Down);
            }

            for (ushort i = 0; i < CurrentVertex; i += 4)
            {
                // j is the next step's top-cap vertex. On the last step it wraps to 0, the hub of
                // the top fan, so that triangle is skipped.
                ushort j = (ushort)((i + 4) % CurrentVertex);

                //TOP FACES
                if(j != 0)
                { //checks for the last set of vertices and skips 
                    AddIndex(i);
                    AddIndex(j);
                    AddIndex(0);
                }

                //SIDE FACES
                j = (ushort)((i + 5) % CurrentVertex);
                // Side quad between this step's vertices i+1/i+2 and the next step's i+5/i+6. The
                // modulo wraps the last step (i = 92) back onto offsets 1 and 2.
                AddIndex((ushort)(i+1));
                AddIndex((ushort)(i+2));
                AddIndex(j);
                AddIndex(j);
                AddIndex((ushort)(i+2));
                AddIndex((ushort)((i + 6) % CurrentVertex));

                //Bottom FACES
                j = (ushort)((i + 7) % CurrentVertex);
                // The bottom cap fans around vertex 3, the first bottom-cap vertex, and skips the
                // step whose next vertex would wrap back to it.
                if(j != 3)
                {
                    AddIndex((ushort)(i + 3));
                    AddIndex(3);
                    AddIndex(j);
                }
            }

            InitializePrimitive(graphicsDevice);
        }
    }
}
