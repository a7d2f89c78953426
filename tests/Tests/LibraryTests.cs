/*
 * Checks the voxel box's flat indexing, filled bounds and extraction, and the meshes
 * ProcessedCubeShape builds from a box. Indices and Vertices read GeometricPrimitive's private
 * index and vertex lists so the tests can inspect faces, winding and extents; meshes are built on
 * the GraphicsFixture thread since they need the device.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Primitives3D;
using RenderLibrary;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        [Fact]
        public void FillAreaFollowsSaveFrameOrder()
        {
            // SaveFrame walks z, then y, then x fastest: flat index 13 of a 2x3x4 box is (1,0,2).
            ShapeHoldingBigBox box = new ShapeHoldingBigBox(2, 3, 4);
            // Tracing the order with x fastest, 13 = z·(3·2) + y·2 + x gives z = 2, y = 0, x = 1.
            box.FillArea(13, 1, 5, Color.Red);

            Assert.Equal((byte)5, box.GetBlockType(1, 0, 2));
            Assert.Equal(Color.Red, box.GetBlockColor(1, 0, 2));
            // Flat indices 7 and 12, the cells just before the target along z and x, stay empty.
            Assert.Null(box.GetBlockType(1, 0, 1));
            Assert.Null(box.GetBlockColor(0, 0, 2));
            Assert.False(box.Empty);
        }

        [Fact]
        public void FilledRectCoversFilledBlocksAndIsInvertedWhenEmpty()
        {
            ShapeHoldingBigBox box = new ShapeHoldingBigBox(4, 4, 4);
            BoundingBox empty = box.GetFilledRect();
            // With no filled block the bounds start inverted, Min above Max on every axis, rather
            // than collapsing to a point.
            Assert.True(empty.Min.X > empty.Max.X && empty.Min.Y > empty.Max.Y && empty.Min.Z > empty.Max.Z);

            // Block type 0 still counts as filled, so this block shapes the bounds.
            box.SetBlock(1, 2, 3, 0, Color.Blue);
            box.SetBlock(2, 2, 3, 7, Color.Green);
            BoundingBox rect = box.GetFilledRect();

            Assert.Equal(new Vector3(1, 2, 3), rect.Min);
            // Max lies one past the highest block on each axis: blocks at x 1 and 2 give Min.X 1
            // and Max.X 3.
            Assert.Equal(new Vector3(3, 3, 4), rect.Max);

            // ExtractShape of that rect keeps exactly the filled blocks, moved to the origin.
            ShapeHoldingBigBox cut = box.ExtractShape(rect);
            Assert.Equal(new[] { 2, 1, 1 }, new[] { cut.XDim, cut.YDim, cut.ZDim });
            Assert.Equal(Color.Blue, cut.GetBlockColor(0, 0, 0));
            Assert.Equal((byte)7, cut.GetBlockType(1, 0, 0));
        }

        static List<int> Indices(GeometricPrimitive p)
        {
            // The fields are looked up on GeometricPrimitive itself, because private base-class
            // fields are not found from a derived type.
            return (List<int>)typeof(GeometricPrimitive).GetField("indices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);
        }

        static List<VertexPositionNBTTextureColor> Vertices(GeometricPrimitive p)
        {
            return (List<VertexPositionNBTTextureColor>)typeof(GeometricPrimitive).GetField("colorVertices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);
        }

        [Fact]
        public void TouchingBlocksShareNoFaceAndWindLikeCubePrimitive()
        {
            ShapeHoldingBigBox box = new ShapeHoldingBigBox(1, 1, 2);
            box.SetBlock(0, 0, 0, 0, Color.Red);
            box.SetBlock(0, 0, 1, 0, Color.Red);

            ProcessedCubeShape shape = GraphicsFixture.Run(d => new ProcessedCubeShape(d, box, new Vector3(2, 1, 1), false));
            List<int> indices = Indices(shape);
            List<VertexPositionNBTTextureColor> verts = Vertices(shape);

            // Ten outer faces of two triangles each; the shared face is left out.
            Assert.Equal(10 * 6, indices.Count);
            for (int i = 0; i < indices.Count; i += 3)
            {
                VertexPositionNBTTextureColor a = verts[indices[i]], b = verts[indices[i + 1]], c = verts[indices[i + 2]];
                Vector3 winding = Vector3.Cross(b.Position - a.Position, c.Position - a.Position);
                // For every triangle the edge cross product points against the face normal, the
                // winding each face must keep.
                Assert.True(Vector3.Dot(winding, a.Normal) < 0);
            }
            // Blocks span [x,x+1]*scale from the origin: the mesh is not centred.
            Vector3 min = new Vector3(float.MaxValue), max = new Vector3(float.MinValue);
            foreach (VertexPositionNBTTextureColor v in verts)
            {
                min = Vector3.Min(min, v.Position);
                max = Vector3.Max(max, v.Position);
            }
            Assert.Equal(Vector3.Zero, min);
            // Scale (2,1,1) on a 1×1×2 box: x spans 1·2 = 2, y 1·1 = 1, z 2·1 = 2.
            Assert.Equal(new Vector3(2, 1, 2), max);
        }

        [Fact]
        public void OnlyFrontKeepsFacesTowardMinusX()
        {
            ShapeHoldingBigBox box = new ShapeHoldingBigBox(2, 1, 2);
            box.SetBlock(0, 0, 0, 0, Color.Red);
            box.SetBlock(1, 0, 0, 0, Color.Red);
            box.SetBlock(1, 0, 1, 0, Color.Red);

            // The last argument true keeps only faces whose normal is -X, and a face hidden by a
            // filled neighbour is still dropped.
            ProcessedCubeShape shape = GraphicsFixture.Run(d => new ProcessedCubeShape(d, box, Vector3.One, true));

            // Block (1,0,0) is hidden behind (0,0,0); (0,0,0) and (1,0,1) face the camera.
            Assert.Equal(2 * 6, Indices(shape).Count);
            Assert.All(Vertices(shape), v => Assert.Equal(-Vector3.UnitX, v.Normal));
        }
    }
}
