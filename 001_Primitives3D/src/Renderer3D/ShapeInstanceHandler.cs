/*
 * Collects up to 8000 world matrices for one shape type and draws them all in a single instanced
 * call on the shared primitive. The expected cycle is ClearList, then AddRegisteredShape for each
 * object, then Draw, which passes only the registered count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Primitives3D;

namespace Renderer3D
{
    public class ShapeInstanceHandler
    {
        private Color m_color;

        private const int MAX_TRANS = 8000;

        private GeometricPrimitive m_drawShape;

        private byte m_typeId;
        private Matrix[] m_savedTransforms;
        private int m_iTransformsIndexed;
        public ShapeInstanceHandler(byte typeId, GeometricPrimitive drawShape)
        {
            m_typeId = typeId;
            m_drawShape = drawShape;

            m_color = new Color(RandomGen.GetRandInt(0, 256), RandomGen.GetRandInt(0, 256), RandomGen.GetRandInt(0, 256));

            m_savedTransforms = new Matrix[MAX_TRANS];
            
            m_iTransformsIndexed = 0;
        }

        public void Draw(Matrix view, Matrix projection, Vector3 camPos)
        {
            m_drawShape.Draw(m_savedTransforms, m_iTransformsIndexed, view, projection, camPos);
        }

        public int TypeID
        {
            get { return m_typeId; }
        }

        /// <summary>
        /// Resets the count only; old matrices stay in the array, but Draw never reads past the
        /// count.
        /// </summary>
        public void ClearList()
        { m_iTransformsIndexed = 0; }

        public void AddRegisteredShape(Matrix m)
        {
            // Matrices beyond MAX_TRANS are dropped silently, so one Draw renders at most 8000
            // instances.
            if (m_iTransformsIndexed < MAX_TRANS)
            {
                m_savedTransforms[m_iTransformsIndexed] = m;
                ++m_iTransformsIndexed;
            }
        }

        public int NumRegistered
        { get { return m_iTransformsIndexed; } }
    }
}
