/*
 * Builds an axis-aligned cube with edge length size, centered on the origin. Each of the six faces
 * gets its own four vertices, so every face keeps a flat normal, and the data is then uploaded
 * through InitializePrimitive.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Primitives3D
{
    public class CubePrimitive : GeometricPrimitive
    {
        public CubePrimitive(GraphicsDevice graphicsDevice)
            : this(graphicsDevice, 1)
        {
        }

        public CubePrimitive(GraphicsDevice graphicsDevice, float size)
        {
            Vector3[] normals = new Vector3[]
                {
                    new Vector3(0, 0, 1),
                    new Vector3(0, 0, -1),
                    new Vector3(1, 0, 0),
                    new Vector3(-1, 0, 0),
                    new Vector3(0, 1, 0),
                    new Vector3(0, -1, 0)
                };

            foreach (var n in normals)
            {
                // sideA is n with its components rotated and sideB is perpendicular to both, so n
                // ± sideA ± sideB reach the face's corners. For n = (0,0,1), sideA = (0,1,0) and
                // sideB = (-1,0,0), so the first corner is (1,-1,1) * size/2.
                Vector3 sideA = new Vector3(n.Y, n.Z, n.X);
                Vector3 sideB = Vector3.Cross(n, sideA);


                // Indices are added before the vertices, so CurrentVertex still names this face's
                // first vertex; the face is the triangles 0-1-2 and 0-2-3.
                AddIndex(CurrentVertex);
                AddIndex(CurrentVertex+1);
                AddIndex(CurrentVertex+2);

                AddIndex(CurrentVertex);
                AddIndex(CurrentVertex+2);
                AddIndex(CurrentVertex+3);

                AddVertex((n - sideA - sideB) * size / 2, Vector3.Normalize(n));

                AddVertex((n - sideA + sideB) * size / 2, Vector3.Normalize(n));

                AddVertex((n + sideA + sideB) * size / 2, Vector3.Normalize(n));

                AddVertex((n + sideA - sideB) * size / 2, Vector3.Normalize(n));
            }

            InitializePrimitive(graphicsDevice);
        }
    }
}
