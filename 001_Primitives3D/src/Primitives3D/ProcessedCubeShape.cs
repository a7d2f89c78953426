using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenderLibrary;

namespace Primitives3D
{
    /// <summary>
    /// One mesh for all filled blocks of a box. Block (x,y,z) spans [x,x+1] by [y,y+1] by [z,z+1]
    /// times scale, so the mesh runs from the origin to the box's size; callers centre it
    /// themselves. Faces between two filled blocks are left out.
    /// </summary>
    public class ProcessedCubeShape : GeometricPrimitive
    {
        static readonly Vector3[] s_normals = new Vector3[]
            {
                new Vector3(0, 0, 1),
                new Vector3(0, 0, -1),
                new Vector3(1, 0, 0),
                new Vector3(-1, 0, 0),
                new Vector3(0, 1, 0),
                new Vector3(0, -1, 0)
            };

        /// <param name="onlyFront">Keeps only the faces toward -X, where the camera sits.</param>
        public ProcessedCubeShape(GraphicsDevice graphicsDevice, ShapeHoldingBigBox box, Vector3 scale, bool onlyFront)
        {
            for (int z = 0; z < box.ZDim; z++)
            {
                for (int y = 0; y < box.YDim; y++)
                {
                    for (int x = 0; x < box.XDim; x++)
                    {
                        Color? color = box.GetBlockColor(x, y, z);
                        if (color == null)
                            continue;

                        Vector3 centre = new Vector3(x + 0.5f, y + 0.5f, z + 0.5f);
                        foreach (Vector3 n in s_normals)
                        {
                            if (onlyFront && n.X != -1)
                                continue;

                            int nx = x + (int)n.X;
                            int ny = y + (int)n.Y;
                            int nz = z + (int)n.Z;
                            if (nx >= 0 && ny >= 0 && nz >= 0 && nx < box.XDim && ny < box.YDim && nz < box.ZDim
                                && box.GetBlockType(nx, ny, nz) != null)
                                continue;

                            // Same corners and winding as CubePrimitive.
                            Vector3 sideA = new Vector3(n.Y, n.Z, n.X);
                            Vector3 sideB = Vector3.Cross(n, sideA);

                            AddIndex(CurrentVertex);
                            AddIndex(CurrentVertex + 1);
                            AddIndex(CurrentVertex + 2);

                            AddIndex(CurrentVertex);
                            AddIndex(CurrentVertex + 2);
                            AddIndex(CurrentVertex + 3);

                            AddVertex((centre + (n - sideA - sideB) / 2) * scale, n, color.Value);
                            AddVertex((centre + (n - sideA + sideB) / 2) * scale, n, color.Value);
                            AddVertex((centre + (n + sideA + sideB) / 2) * scale, n, color.Value);
                            AddVertex((centre + (n + sideA - sideB) / 2) * scale, n, color.Value);
                        }
                    }
                }
            }

            InitializePrimitive(graphicsDevice);
        }
    }
}
