/*
 * Turns a sized level area into an enemy respawner that puts enemies back at a set height, and
 * draws a row of animated fire across its width. When an object in collision group 2 touches it,
 * the object is treated as a GenericEnemy, enraged and moved to m_iSpawnHeight with its X
 * unchanged. Each Draw places fifty fire-model instances side by side. Each one is raised by a
 * sample of the music visualizer data and runs its four-frame animation at its own speed. The
 * height starts at 0 until SetRespawnHeight is called.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Primitives3D;
using SceneComponents;

namespace MapTools
{
    public class EnemyRespawnerCustomSize : LevelObject
    {
        /// <summary>
        /// Number of fire instances drawn across the area's width.
        /// </summary>
        private const int NUM_BREAK = 50;

        private CubePrimitive m_cube;
        int m_iSpawnHeight;
        int m_iModelInd;
        private Vector3 m_scale;
        private int m_iTimer;

        public EnemyRespawnerCustomSize(Vector2 size, ObjectContainer container)
            : base((int)(size.X), (int)(size.Y), true, true, 8, container)
        {
            m_iTimer = 0;
            m_iSpawnHeight = 0;
            m_cube = new CubePrimitive(Renderer.SceneRenderer.GetGraphicsDevice(), 1f);
            m_iModelInd = CharacterModelsContainer.GetModelIndex("images/fire");

            AnimComponent testComp = CharacterModelsContainer.GetAnimComponent(m_iModelInd);
            // Scales the fire model to unit width; Y also uses ZDim to keep its proportions.
            m_scale = new Vector3(1f / testComp.XDim, 1f / testComp.ZDim, 1f / testComp.ZDim);
        }

        public void SetRespawnHeight(int i)
        {
            m_iSpawnHeight = i;
        }

        public override void Collide(CollisionResult r, LevelObject c)
        {
            base.Collide(r, c);

            // Objects in collision group 2 are cast to GenericEnemy; only their Y changes, so they
            // drop back from the respawn height at the same X.
            if (c != null && c.Shape.CollisionGroup == 2)
            {
                ((GenericEnemy)c).Enrage();
                c.Position = new Vector2(c.Position.X, m_iSpawnHeight);
            }
        }

        public override void Draw(TimeTracker gameTime, Matrix view, Matrix projection, Vector3 camPos)
        {
            base.Draw(gameTime, view, projection, camPos);

            System.Collections.ObjectModel.ReadOnlyCollection<float> visData = MusicPlayer.Mp3MusicPlayer.VisData;

            m_iTimer += gameTime.ElapsedMilli;
            for (int i = 0; i < NUM_BREAK; i++)
            {
                // Each instance gets one fiftieth of the width, divided by 100 like the
                // translation below; for example a width of 500 gives 500 / 100 / 50 = 0.1 per
                // slice.
                float scaleToSqLength = m_shape.Size.X / 100f / NUM_BREAK;
                Matrix scaleMat = Matrix.CreateScale(2, scaleToSqLength, scaleToSqLength);
                // The visualizer sample index spreads the 50 instances over the data: with 256
                // samples, i = 25 reads index 128. Z runs from the left edge (X - width / 2) in
                // equal steps, and Y is lifted by 40 times the sample before the division by 100.
                Matrix transMat = Matrix.CreateTranslation(new Vector3(0, m_shape.Position.Y - 2 + 40 * visData[(int)(i / (float)NUM_BREAK * visData.Count)], m_shape.Position.X - m_shape.Size.X / 2 + i / (float)NUM_BREAK * m_shape.Size.X) / 100f);
                // Frame time varies with i % 10: at 0 it is 100 * 0.7 = 70 ms per frame, at 9 it
                // is 100 * 1.24 = 124 ms, and % 4 cycles the four frames.
                CharacterModelsContainer.AddDraw(m_iModelInd, (int)(m_iTimer / (100 * (0.7f + 0.6f * (i % 10 / 10f)))) % 4,
                    Matrix.CreateScale(m_scale) * scaleMat * transMat * Matrix.CreateTranslation(new Vector3(0, m_shape.Size.Y / 100f / 2 - scaleToSqLength - 2.7f, 0)),
                    Color.White);
            }
        }

        public override void Update(TimeTracker gameTime)
        {
            base.Update(gameTime);
        }
    }
}
