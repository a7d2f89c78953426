/*
 * Stores an area as two byte grids of the same size, a back layer and a front layer, where a cell
 * value of 0 means empty. SetTile and IsTile touch only the front layer, GetTileBack reads only
 * the back layer, and ChangeTiletheme rewrites both layers for one cell. DrawArea reads both
 * layers over a rectangle of cells and registers one instanced shape for each non-empty cell. The
 * renderer handler it uses is chosen by the tile value.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace MapTools
{
    public class AreaContainer
    {

        /// <summary>
        /// X offset of every back-layer instance. Front-layer instances sit at X 0, so the two
        /// layers differ only in depth.
        /// </summary>
        private const float BACK_DIST = 6f; 
        private byte[,] m_tilesLayer0;
        private byte[,] m_tilesLayer1;

        public int XDim;
        public int YDim;

        /// <summary>
        /// Both layers start with every cell set to activeTheme, so a nonzero theme gives a fully
        /// filled area and a theme of 0 gives an empty one.
        /// </summary>
        public AreaContainer(int xdim, int ydim,byte activeTheme)
        {
            XDim = xdim;
            YDim = ydim;

            m_tilesLayer0 = new byte[xdim, ydim];
            m_tilesLayer1 = new byte[xdim, ydim];

            for (int i = 0; i < xdim; i++)
            {
                for (int j = 0; j < ydim; j++)
                {
                    m_tilesLayer0[i, j] = activeTheme;
                    m_tilesLayer1[i, j] = activeTheme;
                }
            }

        }

        public void SetTile(int x, int y, byte val)
        {
            m_tilesLayer1[x, y] = val;
        }
        public byte GetTileBack(int x, int y)
        {
            return m_tilesLayer0[x, y];
        }

        /// <summary>
        /// A front cell is retyped only if it already holds a tile, so empty front cells stay
        /// empty. The back cell is always overwritten.
        /// </summary>
        public void ChangeTiletheme(int x, int y, byte val0,byte val1)
        {
            if (m_tilesLayer1[x, y] != 0)
                m_tilesLayer1[x, y] = val1;
            m_tilesLayer0[x, y] = val0;
        }

        public void DrawArea(Vector2 offset, Renderer3D.ShapeInstanceHandler[] backTiles, Renderer3D.ShapeInstanceHandler[] frontTiles,Vector2 pos1, Vector2 pos2)
        {

            // Columns run from floor(pos1.X) up to, but not including, ceil(pos2.X). For example,
            // 2.3 to 5.1 visits columns 2, 3, 4 and 5. Rows follow the same rule with the Y
            // components.
            for (int i = (int)Math.Floor(pos1.X); i < Math.Ceiling(pos2.X);i++)
            {
                for (int j = (int)Math.Floor(pos1.Y); j < Math.Ceiling(pos2.Y); j++)
                {
                    // Cells with a negative index skip the emptiness test and use the tile at the
                    // index clamped to 0 (the Math.Max below). This happens even when that tile
                    // value is 0, so entry 0 of each handler array is then used.
                    if (i < 0 || j < 0 || m_tilesLayer0[i, j] > 0)
                    {
                        // The grid column maps to world Z and the grid row to world Y, each
                        // shifted by offset.
                        Matrix m = Matrix.CreateTranslation(new Vector3(BACK_DIST, offset.Y + j, offset.X + i));
                        m.M14 = 1f;
                        m.M24 = 1f;
                        m.M34 = 1f;
                        m.M44 = 1f;
                        backTiles[m_tilesLayer0[Math.Max(0, i), Math.Max(0, j)]].AddRegisteredShape(m);
                    }

                    if (i < 0 || j < 0 ||m_tilesLayer1[i, j] > 0)
                    {
                        Matrix m = Matrix.CreateTranslation(new Vector3(0, offset.Y + j, offset.X + i));
                        m.M14 = 1f;
                        m.M24 = 1f;
                        m.M34 = 1f;
                        m.M44 = 1f;
                        frontTiles[m_tilesLayer1[Math.Max(0, i), Math.Max(0, j)]].AddRegisteredShape(m);
                    }



                }
            }
        }
        public bool IsTile(int x, int y)
        {
            return (m_tilesLayer1[x, y] > 0);
        }
    }
}
