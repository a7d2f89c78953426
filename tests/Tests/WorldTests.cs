using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MapTools;
using Renderer;
using Renderer3D;
using RenderLibrary;
using SceneComponents;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shaft, its collisions, the object container's pairs and pools, and the model files.
    /// </summary>
    public class WorldTests
    {
        /// <summary>Falls like the pickups do; collides with the level only.</summary>
        class Faller : LevelObject
        {
            public Faller(ObjectContainer c, int w, int h) : base(w, h, true, true, 9, c) { }

            public override void Update(TimeTracker gameTime)
            {
                m_vVelocity.Y -= Constants.GRAVITY * gameTime.FractionOfSecond;
                base.Update(gameTime);
            }
        }

        class DeviceService : IGraphicsDeviceService
        {
            public GraphicsDevice GraphicsDevice { get; set; }
            public event EventHandler<EventArgs> DeviceCreated { add { } remove { } }
            public event EventHandler<EventArgs> DeviceDisposing { add { } remove { } }
            public event EventHandler<EventArgs> DeviceReset { add { } remove { } }
            public event EventHandler<EventArgs> DeviceResetting { add { } remove { } }
        }

        static readonly Lazy<bool> s_content = new Lazy<bool>(() => GraphicsFixture.Run(device =>
        {
            // AddModel opens Models/... relative to the working directory, as the game does.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            GameServiceContainer services = new GameServiceContainer();
            services.AddService(typeof(IGraphicsDeviceService), new DeviceService { GraphicsDevice = device });
            ContentManager content = new ContentManager(services, Path.Combine(AppContext.BaseDirectory, "Content"));
            TextureContainer.Initialize(device, content);
            SceneRenderer.Initialize(device, content);
            SoundManager.Initialize(content);
            CharacterModelsContainer.Init();
            return true;
        }));

        static TimeTracker Frame()
        {
            TimeTracker t = new TimeTracker();
            t.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(1000 / 60.0)));
            return t;
        }

        static ObjectContainer World(float cameraY)
        {
            LevelContainer level = new LevelContainer();
            level.CameraPos = new Vector2(17, cameraY);
            level.Update(Frame());
            return new ObjectContainer { Level = level };
        }

        [Fact]
        public void FallingObjectLandsOnAPlatformAndStays()
        {
            ObjectContainer objs = World(30);
            Faller box = new Faller(objs, 50, 80);
            box.Position = new Vector2(550, 3050);
            for (int i = 0; i < 180; i++)
                box.Update(Frame());

            // At rest on a tile's top (rows are 100 high), never sunk below the floor at 1000.
            float feet = box.Position.Y - 40;
            Assert.InRange(feet, 1000, 3000);
            Assert.InRange(feet % 100, 0, 0.1f);
            Assert.Equal(0, box.Velocity.Y, 3);
        }

        [Fact]
        public void EscapeNeverPushesIntoANeighbouringTile()
        {
            LevelContainer level = World(30).Level;
            Faller box = new Faller(new ObjectContainer { Level = level }, 50, 80);

            // Inside the left wall (column 0, open to the right on the even row 20): only a push
            // to the right is allowed, whatever the motion.
            box.Position = new Vector2(110, 2050);
            foreach (Vector2 v in new[] { new Vector2(-300, 0), new Vector2(-300, 500), new Vector2(-300, -500), new Vector2(0, 500), new Vector2(0, -500) })
            {
                box.Velocity = v;
                CollisionResult r = level.DoesCollideLevel(box, true);
                Assert.True(r.collides || v.X == 0);
                if (r.collides)
                {
                    Assert.True(r.escapeVector.X < 0 && r.escapeVector.Y == 0, "wall escape " + r.escapeVector);
                    Assert.IsType<RectShape>(r.Shape);
                }
            }

            // Sunk into the middle of the floor while walking: pushed up, not sideways.
            box.Position = new Vector2(595, 1000);
            foreach (Vector2 v in new[] { new Vector2(600, -100), new Vector2(-600, -100) })
            {
                box.Velocity = v;
                CollisionResult r = level.DoesCollideLevel(box, true);
                Assert.True(r.collides && r.escapeVector.X == 0 && r.escapeVector.Y < 0, "floor escape " + r.escapeVector);
            }
        }

        [Fact]
        public void SetLevelGridIsWhatCollides()
        {
            LevelContainer level = World(40).Level;
            Faller probe = new Faller(new ObjectContainer { Level = level }, 10, 10);
            List<List<byte>> back = new List<List<byte>>();
            List<List<byte>> front = new List<List<byte>>();
            for (int i = 0; i < 6; i++)
            {
                back.Add(new List<byte> { 1, 1, 1, 1 });
                front.Add(new List<byte> { 0, 0, 0, 0 });
            }
            front[2][0] = 1;
            front[4][3] = 1;
            level.SetLevel(back, front);

            // Centred on the camera (17, 40); the editor's row 0 is the top row.
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    probe.Position = new Vector2((14 + i) * 100 + 50, (41 - j) * 100 + 50);
                    Assert.Equal(front[i][j] != 0, level.DoesCollideLevel(probe, false).collides);
                }
            }
        }

        [Fact]
        public void ChangeThemeRestylesOnlyFromTheHeightUp()
        {
            LevelContainer level = World(30).Level;
            ShapeInstanceHandler[] back = Handlers(Screens.PlayField.backTextures.Length + 1);
            ShapeInstanceHandler[] front = Handlers(Screens.PlayField.frontTextures.Length + 1);
            level.Draw(back, front);
            int[] before = front.Concat(back).Select(h => h.NumRegistered).ToArray();

            level.ChangeTheme(50, Options.STANDARD);
            Assert.Equal(2, level.Theme);
            level.Draw(back, front);
            Assert.Equal(before, front.Concat(back).Select(h => h.NumRegistered).ToArray());

            // High up every tile wears theme 2: back1... (slots 2-7) and front1... (slots 6-11).
            level.CameraPos = new Vector2(17, 90);
            level.Draw(back, front);
            Assert.True(front.Where(h => h.TypeID >= 6 && h.TypeID <= 11).Sum(h => h.NumRegistered) > 0);
            Assert.Equal(0, front.Where(h => h.TypeID < 6 || h.TypeID > 11).Sum(h => h.NumRegistered));
            Assert.Equal(0, back.Where(h => h.TypeID < 2 || h.TypeID > 7).Sum(h => h.NumRegistered));
        }

        static ShapeInstanceHandler[] Handlers(int n)
        {
            return Enumerable.Range(0, n).Select(i => new ShapeInstanceHandler((byte)i, null)).ToArray();
        }

        /// <summary>A gun that fires deadly shots of the given group, through the bullet pool.</summary>
        static GenericBulletGun Gun(ObjectContainer objs, int group)
        {
            GenericBulletGun gun = new GenericBulletGun();
            gun.Init(objs, new GunDefinition(0, true, null, false, 0, 1, 0, 1, 1, false, Vector2.Zero, Vector2.Zero, -1, Vector2.Zero, 1,
                new BulletDefinition(group) { BulletDamage = 1000 }));
            return gun;
        }

        static ObjectContainer PooledWorld()
        {
            Assert.True(s_content.Value);
            ObjectContainer objs = World(12);
            EnemyPool.Init(objs);
            ParticlePool.Init(objs);
            // GunBulletPool is internal to the game; its Init is reached the way PlayField calls it.
            typeof(GenericBullet).Assembly.GetType("MapTools.GunBulletPool").GetMethod("Init").Invoke(null, new object[] { objs });
            return objs;
        }

        [Fact]
        public void BulletsHurtOnlyTheirTargets()
        {
            GraphicsFixture.Run(device =>
            {
                ObjectContainer objs = PooledWorld();
                Player player = new Player(0, objs);
                objs.AddObject(player);
                player.Position = new Vector2(700, 1041);
                GenericEnemy enemy = EnemyPool.SpawnEnemy(EnemyDefinitionCreator.GenerateEnemyDefenition(ENEMY_TYPES.ZOMBIE));
                enemy.Position = new Vector2(2500, 1060);
                objs.AddObject(enemy);

                Gun(objs, 4).Fire(enemy.Position, null, null, false);
                objs.Update(Frame(), new Point(17, 12));
                Assert.False(enemy.IsDead());

                Gun(objs, 3).Fire(enemy.Position, null, null, false);
                objs.Update(Frame(), new Point(17, 12));
                Assert.True(enemy.IsDead());

                Assert.False(player.IsDead);
                Gun(objs, 4).Fire(player.Position, null, null, false);
                objs.Update(Frame(), new Point(17, 12));
                Assert.True(player.IsDead);
            });
        }

        [Fact]
        public void DestroyedPooledObjectsGoBackToTheirPools()
        {
            GraphicsFixture.Run(device =>
            {
                ObjectContainer objs = PooledWorld();
                GenericEnemyDefinition shooter = EnemyDefinitionCreator.GenerateEnemyDefenition(ENEMY_TYPES.CENTISHOT);
                GenericEnemy enemy = EnemyPool.SpawnEnemy(shooter);
                GenericBullet bullet = new GenericBullet(objs);
                bullet.Init(objs, new BulletDefinition(3), new Vector2(900, 1100), new Vector2(100, 0));
                QuickParticle particle = ParticlePool.SpawnParticle(Color.Red, Vector2.Zero, 1);
                objs.AddObject(enemy);
                objs.AddObject(bullet);
                objs.AddObject(particle);

                objs.KillAllEnemies();
                bullet.DestroySelf();
                particle.Destroy = true;
                objs.Update(Frame(), new Point(17, 12));

                Assert.Same(particle, ParticlePool.SpawnParticle(Color.Red, Vector2.Zero, 1));
                Assert.Same(enemy, EnemyPool.SpawnEnemy(shooter));
                // The next shot reuses the returned bullet.
                Gun(objs, 3).Fire(new Vector2(1234, 1100), null, null, false);
                Assert.Equal(new Vector2(1234, 1100), bullet.Position);
                Assert.False(bullet.Destroy);
            });
        }

        [Fact]
        public void SavedModelsLoadBackTheSameVoxels()
        {
            List<ShapeHoldingBigBox> frames = new List<ShapeHoldingBigBox>();
            for (int f = 0; f < 2; f++)
            {
                ShapeHoldingBigBox box = new ShapeHoldingBigBox(3, 2, 2);
                box.SetBlock(0, 0, 0, 0, Color.Red);
                box.SetBlock(2, 1, 1, 1, new Color(10, 20, 30 + f));
                box.SetBlock(1, f, 0, 0, Color.Red);
                frames.Add(box);
            }
            MemoryStream stream = new MemoryStream();
            AnimComponent.SaveDefinition(new BinaryWriter(stream), frames, true, 0.2f);
            stream.Position = 0;
            AnimComponent loaded = new AnimComponent(new BinaryReader(stream), false, false);

            Assert.Equal(new[] { 3, 2, 2 }, new[] { loaded.XDim, loaded.YDim, loaded.ZDim });
            for (int f = 0; f < 2; f++)
                for (int x = 0; x < 3; x++)
                    for (int y = 0; y < 2; y++)
                        for (int z = 0; z < 2; z++)
                        {
                            Assert.Equal(frames[f].GetBlockColor(x, y, z), loaded.Frames[f].GetBlockColor(x, y, z));
                            Assert.Equal(frames[f].GetBlockType(x, y, z), loaded.Frames[f].GetBlockType(x, y, z));
                        }

            // The committed files: one voxel for the particle cube, cubes for the tiles (BasicDrawer
            // scales them by 1 / XDim on every axis).
            AnimComponent cube = Load("Models/quickCube");
            Assert.Equal(new[] { 1, 1, 1 }, new[] { cube.XDim, cube.YDim, cube.ZDim });
            foreach (string tile in new[] { "Tiles/backObj", "Tiles/frontObj" })
            {
                AnimComponent a = Load(tile);
                Assert.True(a.XDim == a.YDim && a.YDim == a.ZDim && !a.Frames[0].Empty);
            }
            Assert.Equal(2, Load("Models/playerchar1").Frames.Count);
        }

        static AnimComponent Load(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, path))))
                return new AnimComponent(reader, false, false);
        }
    }
}
