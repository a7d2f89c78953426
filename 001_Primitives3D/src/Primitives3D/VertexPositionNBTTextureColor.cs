/*
 * Declares a 28-byte vertex layout matching the struct's fields, so XNA vertex buffers can be
 * created from this type alone.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Primitives3D
{
    /// <summary>
    /// Custom vertex structure holding a position, a normal and a color.
    /// </summary>
    public struct VertexPositionNBTTextureColor : IVertexType
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Color Color;

        /// <summary>
        /// The offsets assume fields laid out in declaration order with no padding: two 12-byte
        /// Vector3s, then a 4-byte packed Color at offset 24, for a 28-byte stride.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
                                        new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                                        new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                                        new VertexElement(24, VertexElementFormat.Color, VertexElementUsage.Color, 0)
                                    );

        public VertexPositionNBTTextureColor(Vector3 position,Vector3 normal, Color c)
        {
            Position = position;
            Normal = normal;
            Color = c;
        }

        /// <summary>
        /// Explicit interface member through which a VertexBuffer created with typeof this struct
        /// finds its declaration.
        /// </summary>
        VertexDeclaration IVertexType.VertexDeclaration { get { return VertexDeclaration; } } //IVertexType
    }
}
