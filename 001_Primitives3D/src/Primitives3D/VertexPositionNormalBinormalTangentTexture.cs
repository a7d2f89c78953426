using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Primitives3D
{
    /// <summary>
    /// Vertex structure holding a position, a normal, a binormal, a tangent and a texture coordinate.
    /// </summary>
    public struct VertexPositionNormalBinormalTangentTexture : IVertexType
    {
        /// <summary>
        /// Field order and sizes must match the declaration offsets below (0, 12, 24, 36, 48), or
        /// shaders read the wrong bytes.
        /// </summary>
        public Vector3 Position;
        public Vector3 Normal;
        public Vector3 Binormal;
        public Vector3 Tangent;
        public Vector2 TextureCoordinate;

        /// <summary>
        /// Four 12-byte Vector3 fields, then an 8-byte Vector2, for a stride of 56.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
                                        new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                                        new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                                        new VertexElement(24, VertexElementFormat.Vector3, VertexElementUsage.Binormal, 0),
                                        new VertexElement(36, VertexElementFormat.Vector3, VertexElementUsage.Tangent, 0),
                                        new VertexElement(48, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
                                    );

        /// <summary>
        /// Takes each value as given; nothing is normalised or checked.
        /// </summary>
        public VertexPositionNormalBinormalTangentTexture(Vector3 position, Vector3 normal, Vector3 binormal, Vector3 tangent, Vector2 textureCoordinate)
        {
            Position = position;
            Normal = normal;
            Binormal = binormal;
            Tangent = tangent;
            TextureCoordinate = textureCoordinate;
        }

        /// <summary>
        /// Every vertex reports the one shared static declaration, so the layout is built once.
        /// </summary>
        VertexDeclaration IVertexType.VertexDeclaration { get { return VertexDeclaration; } }
    }
}
