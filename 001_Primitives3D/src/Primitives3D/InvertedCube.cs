/*
 * Builds the same six-face cube as the plain cube primitive but lists each triangle's indices in
 * reverse. This flips the winding, so under back-face culling the faces are seen from inside the
 * cube.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Primitives3D
{
    public class InvertedCube : GeometricPrimitive
    {
        public InvertedCube(GraphicsDevice graphicsDevice)
            : this(graphicsDevice, 1,1)
        {
        }

        public InvertedCube(GraphicsDevice graphicsDevice, float size, float textureDiv)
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
                // Same corner frame as the cube: sideA rotates n's components and sideB = n ×
                // sideA, so n ± sideA ± sideB give the face's four corners.
                Vector3 sideA = new Vector3(n.Y, n.Z, n.X);
                Vector3 sideB = Vector3.Cross(n, sideA);


                // Reversed triangles 2-1-0 and 3-2-0 over the four vertices added next; the
                // normals below still point outward along n.
                AddIndex(CurrentVertex + 2);
                AddIndex(CurrentVertex + 1);
                AddIndex(CurrentVertex);

                AddIndex(CurrentVertex + 3);
                AddIndex(CurrentVertex + 2);
                AddIndex(CurrentVertex);

                AddVertex((n - sideA - sideB)  * size / 2, Vector3.Normalize(n));

                AddVertex((n - sideA + sideB) * size / 2, Vector3.Normalize(n));

                AddVertex((n + sideA + sideB) * size / 2, Vector3.Normalize(n));

                AddVertex((n + sideA - sideB) * size / 2, Vector3.Normalize(n));
            }

            InitializePrimitive(graphicsDevice);
        }
    }
}
