/*
 * Checks the tile world and the objects in it: a Faller that falls under gravity is run against
 * LevelContainer's grids, and probes test which cells collide and which way an overlapping object
 * is pushed out. Theme changes are checked through how many instances each ShapeInstanceHandler
 * slot receives, and pooled enemies, bullets, particles and guns are checked for coming back from
 * their pools as the same instances. A voxel model is saved to a memory stream and loaded back.
 * Every simulated step uses a fresh TimeTracker advanced by one 60 Hz frame, and the tests that
 * touch pools run inside GraphicsFixture.Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using MapTools;
using Renderer3D;
using RenderLibrary;
using SceneComponents;
using Xunit;

namespace Tests
{
    public class WorldTests
    {
        /// <summary>Falls like the pickups do; collides with the level only.</summary>
        class Faller : LevelObject
        {
            /// <summary>
            /// Height is 8/5 of the size, so the 50 box is 80 tall; the landing test takes Position
            /// as its centre and subtracts 40 to find its feet.
            /// </summary>
            public Faller(ObjectContainer c, int size) : base(size, size * 8 / 5, true, true, 9, c) { }

            public override void Update(TimeTracker gameTime)
            {
                // Gravity goes into the velocity before base.Update, so the update that follows
                // uses this frame's velocity.
                m_vVelocity.Y -= Constants.GRAVITY * gameTime.FractionOfSecond;
                base.Update(gameTime);
            }
        }

        static TimeTracker Frame()
        {
            TimeTracker t = new TimeTracker();
            // A frame with 1/60 s elapsed.
            t.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(1000 / 60.0)));
            return t;
        }

        static LevelContainer Level(float cameraY)
        {
            LevelContainer level = new LevelContainer { CameraPos = new Vector2(17, cameraY) };
            // Updated once after the camera is set, before any test queries the level.
            level.Update(Frame());
            return level;
        }

        static List<List<byte>> Grid(int columns, int rows, byte value)
        {
            // Outer list is columns, inner is rows, so Grid(6, 4, 0) is six columns of four zeros,
            // indexed [column][row].
            return Enumerable.Range(0, columns).Select(i => Enumerable.Repeat(value, rows).ToList()).ToList();
        }

        [Fact]
        public void FallingObjectLandsOnAPlatformAndStays()
        {
            LevelContainer level = Level(30);
            // Opens column 17 from row 44 down to row 15, so the box falls fast for 30 rows.
            level.SetLevel(Grid(1, 30, 0), Grid(1, 30, 0));
            Faller box = new Faller(new ObjectContainer { Level = level }, 50);
            // Centre of column 17, row 44 (tiles are 100 wide and high).
            box.Position = new Vector2(1750, 4450);
            // 180 frames is three seconds of falling, long enough to land from row 44.
            for (int i = 0; i < 180; i++)
                box.Update(Frame());

            // At rest on a tile's top (rows are 100 high): a platform at row 13 or the floor.
            float feet = box.Position.Y - 40;
            Assert.InRange(feet, 1000, 1400.1f);
            // The feet sitting on a multiple of 100 means the box rests on a tile boundary, not
            // inside a tile.
            Assert.InRange(feet % 100, 0, 0.1f);
            Assert.Equal(0, box.Velocity.Y, 3);
        }

        [Fact]
        public void EscapeNeverPushesIntoANeighbouringTile()
        {
            LevelContainer level = Level(30);
            Faller box = new Faller(new ObjectContainer { Level = level }, 50);

            // In the left wall (column 0, open to the right on the even row 20): pushed right only.
            box.Position = new Vector2(110, 2050);
            foreach (float vy in new[] { 0f, 500f, -500f })
            {
                // Moving into the wall with any vertical speed, the escape must stay purely
                // horizontal.
                box.Velocity = new Vector2(-300, vy);
                CollisionResult r = level.DoesCollideLevel(box, true);
                Assert.True(r.collides && r.escapeVector.X < 0 && r.escapeVector.Y == 0, "wall " + r.escapeVector);
            }

            // Sunk into the floor near a tile's edge while walking: pushed up, never sideways.
            box.Position = new Vector2(595, 1000);
            foreach (float vx in new[] { 600f, -600f })
            {
                // Walking either way while sinking, the escape must stay purely vertical.
                box.Velocity = new Vector2(vx, -100);
                CollisionResult r = level.DoesCollideLevel(box, true);
                Assert.True(r.collides && r.escapeVector.X == 0 && r.escapeVector.Y < 0, "floor " + r.escapeVector);
            }
        }

        [Fact]
        public void SetLevelGridIsWhatCollides()
        {
            LevelContainer level = Level(40);
            Faller probe = new Faller(new ObjectContainer { Level = level }, 10);
            List<List<byte>> front = Grid(6, 4, 0);
            front[2][0] = 1;
            front[4][3] = 1;
            // The back grid is solid everywhere, yet only the two front cells set to 1 should
            // collide.
            level.SetLevel(Grid(6, 4, 1), front);

            // Centred on the camera (17, 40); the editor's row 0 is the top row.
            for (int i = 0; i < 24; i++)
            {
                // Cell i is editor column i % 6 and row i / 6; i = 0 lands at (1450, 4150), column
                // 14 and world row 41, and row 3 ends at world row 38.
                probe.Position = new Vector2((14 + i % 6) * 100 + 50, (41 - i / 6) * 100 + 50);
                Assert.Equal(front[i % 6][i / 6] != 0, level.DoesCollideLevel(probe, false).collides);
            }
        }

        [Fact]
        public void ChangeThemeRestylesOnlyFromTheHeightUp()
        {
            LevelContainer level = Level(30);
            // One handler per texture name plus one spare, with TypeID equal to its index, so a
            // slot's TypeID says which texture it drew.
            Func<string[], ShapeInstanceHandler[]> slots = t => t.Append("").Select((n, i) => new ShapeInstanceHandler((byte)i, null)).ToArray();
            ShapeInstanceHandler[] back = slots(Screens.PlayField.backTextures), front = slots(Screens.PlayField.frontTextures);
            Func<int[]> counts = () => front.Concat(back).Select(h => h.NumRegistered).ToArray();
            level.Draw(back, front);
            int[] before = counts();

            level.ChangeTheme(50, Options.STANDARD);
            Assert.Equal(4, level.Theme);
            level.Draw(back, front);
            // At camera row 30, below the change height of 50, the drawn counts are unchanged.
            Assert.Equal(before, counts());

            // Higher up every tile wears the second texture group: back1... (slots 2-7), front1... (6-11).
            level.CameraPos = new Vector2(17, 90);
            level.Draw(back, front);
            Assert.Contains(front, h => h.NumRegistered > 0);
            Assert.All(front.Where(h => h.NumRegistered > 0), h => Assert.InRange(h.TypeID, 6, 11));
            Assert.All(back.Where(h => h.NumRegistered > 0), h => Assert.InRange(h.TypeID, 2, 7));
        }

        /// <summary>On the device's thread, where the fixture's game loaded the content.</summary>
        static ObjectContainer PooledWorld()
        {
            // Camera row 12, matching the Point(17, 12) every objs.Update here is given.
            ObjectContainer objs = new ObjectContainer { Level = Level(12) };
            EnemyPool.Init(objs);
            ParticlePool.Init(objs);
            // GunBulletPool is internal to the game.
            typeof(GenericBullet).Assembly.GetType("MapTools.GunBulletPool").GetMethod("Init").Invoke(null, new object[] { objs });
            return objs;
        }

        /// <summary>Fires a deadly shot of the group through a gun and the bullet pool.</summary>
        static void Shoot(ObjectContainer objs, int group, Vector2 at)
        {
            GenericBulletGun gun = new GenericBulletGun();
            gun.Init(objs, new GunDefinition(0, true, null, false, 0, 1, 0, 1, 1, false, Vector2.Zero, Vector2.Zero, -1,
                Vector2.Zero, 1, new BulletDefinition(group) { BulletDamage = 1000 }));
            gun.Fire(at, null, null, false);
            // One update moves the shot and applies its hit before the assertions read the result.
            objs.Update(Frame(), new Point(17, 12));
        }

        [Fact]
        public void BulletsHurtOnlyTheirTargets() => GraphicsFixture.Run(device =>
        {
            ObjectContainer objs = PooledWorld();
            Player player = new Player(0, objs);
            objs.AddObject(player);
            player.Position = new Vector2(700, 1041);
            GenericEnemy enemy = EnemyPool.SpawnEnemy(EnemyDefinitionCreator.GenerateEnemyDefenition(ENEMY_TYPES.ZOMBIE));
            enemy.Position = new Vector2(2500, 1060);
            objs.AddObject(enemy);

            // Group 4 leaves the zombie alive, group 3 kills it while the player stays alive in
            // the same world, and group 4 then kills the player.
            Shoot(objs, 4, enemy.Position);
            Assert.False(enemy.IsDead());
            Shoot(objs, 3, enemy.Position);
            Assert.True(enemy.IsDead());
            Assert.False(player.IsDead);
            Shoot(objs, 4, player.Position);
            Assert.True(player.IsDead);
        });

        [Fact]
        public void DestroyedPooledObjectsGoBackToTheirPools() => GraphicsFixture.Run(device =>
        {
            ObjectContainer objs = PooledWorld();
            GenericEnemyDefinition shooter = EnemyDefinitionCreator.GenerateEnemyDefenition(ENEMY_TYPES.CENTISHOT);
            GenericEnemy enemy = EnemyPool.SpawnEnemy(shooter);
            GenericBullet bullet = new GenericBullet(objs);
            bullet.Init(objs, new BulletDefinition(3), new Vector2(900, 1250), new Vector2(100, 0));
            QuickParticle particle = ParticlePool.SpawnParticle(Color.Red, Vector2.Zero, 1);
            objs.AddObject(enemy);
            objs.AddObject(bullet);
            objs.AddObject(particle);

            // Three ways of being destroyed, all collected by the single Update below.
            objs.KillAllEnemies();
            bullet.DestroySelf();
            particle.Destroy = true;
            objs.Update(Frame(), new Point(17, 12));

            // Getting the same instances back proves the Update returned each of them to its pool.
            Assert.Same(particle, ParticlePool.SpawnParticle(Color.Red, Vector2.Zero, 1));
            Assert.Same(enemy, EnemyPool.SpawnEnemy(shooter));
            // The next shot reuses the returned bullet.
            Shoot(objs, 3, new Vector2(1234, 1250));
            // This bullet was built with new, not taken from the pool, so the next shot landing at
            // 1234 proves DestroySelf put it into the pool.
            Assert.Equal(1234, bullet.Position.X, 0);
            Assert.False(bullet.Destroy);

            // Enraging gives the held guns back before taking the rage definition's.
            GenericEnemyDefinition flybot = EnemyDefinitionCreator.GenerateEnemyDefenition(ENEMY_TYPES.FLYBOT);
            // Raging into the same definition asks for the same kind of gun, so the returned gun
            // can be handed straight back.
            flybot.RageDefinition = flybot;
            GenericEnemy raging = EnemyPool.SpawnEnemy(flybot);
            FieldInfo held = typeof(GenericEnemy).GetField("m_normalGuns", BindingFlags.NonPublic | BindingFlags.Instance);
            GenericBulletGun gun = ((List<GenericBulletGun>)held.GetValue(raging))[0];
            raging.Enrage();
            // The same instance after Enrage shows it went back to the pool and was reused.
            Assert.Same(gun, ((List<GenericBulletGun>)held.GetValue(raging))[0]);
        });

        [Fact]
        public void SavedModelsLoadBackTheSameVoxels()
        {
            // Two frames, cropped together to their common 3x2x2 bounds.
            List<ShapeHoldingBigBox> frames = new List<ShapeHoldingBigBox>();
            for (int f = 0; f < 2; f++)
            {
                // Blocks are set only at x = 1, 2 and 3, so the empty column x = 0 is cropped,
                // leaving 3x2x2; the two frames swap the y of their x = 2 and x = 3 blocks and
                // differ in one colour.
                frames.Add(new ShapeHoldingBigBox(4, 3, 2));
                frames[f].SetBlock(1, 0, 0, 0, Color.Red);
                frames[f].SetBlock(3, 1 - f, 1, 1, new Color(10, 20, 30 + f));
                frames[f].SetBlock(2, f, 0, 0, Color.Red);
            }
            MemoryStream stream = new MemoryStream();
            AnimComponent.SaveDefinition(new BinaryWriter(stream), frames, true, 0.2f);
            // Rewinds so the reader starts at the first byte written.
            stream.Position = 0;
            AnimComponent loaded = new AnimComponent(new BinaryReader(stream), false, false);

            Assert.Equal(new[] { 3, 2, 2 }, new[] { loaded.XDim, loaded.YDim, loaded.ZDim });
            for (int i = 0; i < 24; i++)
            {
                // Each frame has 3 * 2 * 2 = 12 cells; i = 17 gives f = 1, x = 2, y = 1 and z = 0.
                int f = i / 12, x = i % 3, y = i / 3 % 2, z = i / 6 % 2;
                // Source x is shifted by one because cropping dropped column 0.
                Assert.Equal(frames[f].GetBlockColor(x + 1, y, z), loaded.Frames[f].GetBlockColor(x, y, z));
                Assert.Equal(frames[f].GetBlockType(x + 1, y, z), loaded.Frames[f].GetBlockType(x, y, z));
            }
        }
    }
}
