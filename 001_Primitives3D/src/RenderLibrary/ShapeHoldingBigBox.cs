using Microsoft.Xna.Framework;

namespace RenderLibrary
{
    /// <summary>
    /// A grid of voxels, each empty or holding a type and a colour. Blocks are stored with x
    /// fastest, then y, then z, the order in which AnimComponent saves and loads them.
    /// </summary>
    public class ShapeHoldingBigBox
    {
        public int XDim;
        public int YDim;
        public int ZDim;

        // Type plus one, so 0 marks an empty block.
        byte[] m_types;
        Color[] m_colors;

        public ShapeHoldingBigBox(int x, int y, int z)
        {
            XDim = x;
            YDim = y;
            ZDim = z;
            m_types = new byte[x * y * z];
            m_colors = new Color[x * y * z];
        }

        int Index(int x, int y, int z)
        {
            return x + XDim * (y + YDim * z);
        }

        /// <summary>
        /// Fills count blocks from the flat index start onward (x fastest, then y, then z).
        /// </summary>
        public void FillArea(int start, int count, byte type, Color color)
        {
            for (int i = start; i < start + count; i++)
            {
                m_types[i] = (byte)(type + 1);
                m_colors[i] = color;
            }
        }

        public void SetBlock(int x, int y, int z, byte type, Color color)
        {
            int i = Index(x, y, z);
            m_types[i] = (byte)(type + 1);
            m_colors[i] = color;
        }

        /// <summary>
        /// The block's type, or null when it is empty.
        /// </summary>
        public byte? GetBlockType(int x, int y, int z)
        {
            byte t = m_types[Index(x, y, z)];
            if (t == 0)
                return null;
            return (byte)(t - 1);
        }

        /// <summary>
        /// The block's colour, or null when it is empty.
        /// </summary>
        public Color? GetBlockColor(int x, int y, int z)
        {
            int i = Index(x, y, z);
            if (m_types[i] == 0)
                return null;
            return m_colors[i];
        }

        public bool Empty
        {
            get
            {
                for (int i = 0; i < m_types.Length; i++)
                {
                    if (m_types[i] != 0)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Bounds of the filled blocks: Min is the lowest filled index on each axis and Max the
        /// highest plus one, since block x spans [x, x+1]. With nothing filled Min is the box's
        /// size and Max is zero, so Min lies above Max.
        /// </summary>
        public BoundingBox GetFilledRect()
        {
            Vector3 min = new Vector3(XDim, YDim, ZDim);
            Vector3 max = Vector3.Zero;
            for (int z = 0; z < ZDim; z++)
            {
                for (int y = 0; y < YDim; y++)
                {
                    for (int x = 0; x < XDim; x++)
                    {
                        if (m_types[Index(x, y, z)] != 0)
                        {
                            min = Vector3.Min(min, new Vector3(x, y, z));
                            max = Vector3.Max(max, new Vector3(x + 1, y + 1, z + 1));
                        }
                    }
                }
            }
            return new BoundingBox(min, max);
        }

        /// <summary>
        /// A new box of the region rect (bounds as GetFilledRect gives them), whose block (0,0,0)
        /// is this box's block at rect.Min.
        /// </summary>
        public ShapeHoldingBigBox ExtractShape(BoundingBox rect)
        {
            int minX = (int)rect.Min.X;
            int minY = (int)rect.Min.Y;
            int minZ = (int)rect.Min.Z;
            ShapeHoldingBigBox box = new ShapeHoldingBigBox((int)rect.Max.X - minX, (int)rect.Max.Y - minY, (int)rect.Max.Z - minZ);
            for (int z = 0; z < box.ZDim; z++)
            {
                for (int y = 0; y < box.YDim; y++)
                {
                    for (int x = 0; x < box.XDim; x++)
                    {
                        int i = Index(x + minX, y + minY, z + minZ);
                        int j = box.Index(x, y, z);
                        box.m_types[j] = m_types[i];
                        box.m_colors[j] = m_colors[i];
                    }
                }
            }
            return box;
        }
    }
}
