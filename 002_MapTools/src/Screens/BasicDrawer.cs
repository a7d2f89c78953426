/*
 * Sets up a test scene: it loads front and back tile shapes, has the level fill 256 instance lists
 * per layer once, and fills an object container with a player, a pickup and an enemy respawner.
 * Each frame, Draw renders those fixed tile instances and then the models and objects from a
 * side-on camera. HandleInput and Update pass control to the object container, and Update also
 * runs a randomised countdown.
 */
using System;
using Primitives3D;
using Renderer;
using MapTools;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SceneComponents;
using System.IO;
using Renderer3D;

namespace Screens
{
	public class BasicDrawer : Screen
	{
		/// <summary>
		/// One handler per possible byte tile value, indexed by that value; the level pushes
		/// instances into them in the constructor.
		/// </summary>
		ShapeInstanceHandler[] m_instancesBack;
		ShapeInstanceHandler[] m_instancesFront;
		LevelContainer m_container;
		ObjectContainer m_ObjContainer;

		int m_iSpawnRate;

		public BasicDrawer()
			: base(false, false, false)
		{
			ControlManager.ActiveMenuIndex = 0;
			
			m_instancesBack = new ShapeInstanceHandler[256];
			m_instancesFront = new ShapeInstanceHandler[256];

			StreamReader reader = new StreamReader("Tiles/backObj");
			// Closing the BinaryReader also closes the underlying stream, which releases the file
			// opened through the StreamReader.
			BinaryReader filereader = new BinaryReader(reader.BaseStream);

			AnimComponent backSample = new AnimComponent(filereader, false, false);
			// The scale argument comes from the sample's width: an XDim of 32 gives 1/32 =
			// 0.03125.
			backSample.OptimizeFrames(false, 1f / backSample.XDim);

			filereader.Close();

			reader = new StreamReader("Tiles/frontObj");
			filereader = new BinaryReader(reader.BaseStream);

			AnimComponent frontSample = new AnimComponent(filereader, false, false);
			frontSample.OptimizeFrames(false, 1f / frontSample.XDim);

			filereader.Close();
			

			for (int i = 0; i < 256; ++i)
			{
				// Every handler of a layer shares the first optimised frame of that layer's sample
				// and differs only by byte ID; i stays below 256, so the cast is exact.
				m_instancesBack[i] = new ShapeInstanceHandler((byte)i, backSample.OptimizedFrames[0]);
				m_instancesFront[i] = new ShapeInstanceHandler((byte)i, frontSample.OptimizedFrames[0]);
			}

			m_container = new LevelContainer();

			GeometricPrimitive.DiffusePower = 7;
			GeometricPrimitive.AmbientColor = Color.DarkBlue;
			GeometricPrimitive.LightColor = Color.Yellow;
			GeometricPrimitive.SpecularIntensity = 2;
			GeometricPrimitive.SpecularPow = 5;

			m_container.CameraPos = new Vector2(40, 40);
			
			m_ObjContainer = new ObjectContainer();
			// The container gets its level, and the pools get the container, before any objects
			// are built or added.
			m_ObjContainer.Level = m_container;
			EnemyPool.Init(m_ObjContainer);
			ParticlePool.Init(m_ObjContainer);

			GunBulletPool.Init(m_ObjContainer);
			Player player = new Player(ControlManager.ActiveMenuIndex, m_ObjContainer);

			player.Position = new Vector2(2500, 2500);

			GunDefinition myGun = new GunDefinition(100, true, SoundManager.GetSoundEffect("sfx/handgun"), false, 0, 2000, 0, 1, 1, false, 
				new Vector2(0, 0), new Vector2(-500, 0), CharacterModelsContainer.GetModelIndex("images/guns/handgun"), new Vector2(0, 0), 0.05f, new BulletDefinition(3));

			player.SetGun(myGun, "handgun");

			m_ObjContainer.AddObject(player);

			PlayerPickup pick = new PlayerPickup(m_ObjContainer);
			m_ObjContainer.AddObject(pick);

			EnemyRespawner spawner = new EnemyRespawner(100 * new Vector2(32, 35), m_ObjContainer);
			spawner.Position = 100 * new Vector2(32, 20);
			m_ObjContainer.AddObject(spawner);

			m_iSpawnRate = 100;

			// Lists are emptied and then filled once by m_container.Draw at camera position (32,
			// 28); nothing here refills them later, so Draw renders this snapshot.
			for (int i = 0; i < 256; ++i)
			{
				m_instancesBack[i].ClearList();
				m_instancesFront[i].ClearList();
			}

			m_container.CameraPos = new Vector2(32, 28);
			m_container.Draw(m_instancesBack, m_instancesFront);
		}

		public override void Draw(TimeTracker gameTime)
		{

			// Level X maps to world Z and level Y to world Y; the eye sits at x = -20 looking
			// toward x = 0, so the scene is viewed side-on.
			Vector3 vCameraPos = new Vector3(-20f, m_container.CameraPos.Y, m_container.CameraPos.X);
			Matrix matrixView = Matrix.CreateLookAt(new Vector3(-20f, m_container.CameraPos.Y, m_container.CameraPos.X),
									  new Vector3(0f, m_container.CameraPos.Y, m_container.CameraPos.X), Vector3.Up);

			Matrix matrixProjection = Matrix.CreatePerspectiveFieldOfView((float)Math.PI / 4.0f, SceneRenderer.GetGraphicsDevice().Viewport.AspectRatio, 1, 10000);

			// Reset every frame so the meshes are drawn opaque and depth-tested whatever state
			// earlier drawing left on the device.
			SceneRenderer.GetGraphicsDevice().BlendState = BlendState.Opaque;
			SceneRenderer.GetGraphicsDevice().DepthStencilState = DepthStencilState.Default;

			// Starts at 1, so handlers for tile value 0 are never drawn.
			for (int i = 1; i < 256; ++i)
			{
				m_instancesFront[i].Draw(matrixView, matrixProjection, vCameraPos);
				m_instancesBack[i].Draw(matrixView, matrixProjection, vCameraPos);
			}

			CharacterModelsContainer.Draw(matrixView, matrixProjection, vCameraPos);
			m_ObjContainer.Draw(gameTime, matrixView, matrixProjection, vCameraPos);

			SceneRenderer.DrawString(fonts.Masterpiece, Profilehelper.GetOutput(), new Vector2(-200, -150), Color.White, new Vector2(0.5f, 0.5f), 1000);
		}

		public override void HandleInput(TimeTracker gameTime)
		{
			// Pressing Back regenerates the profiling text that Draw prints on screen each frame.
			if (ControlManager.PressedButton(ControlManager.ActiveMenuIndex, Buttons.Back))
			{
				Profilehelper.GenerateOutput();
			}

			m_ObjContainer.HandleInput(gameTime);
		}

		public override void Update(TimeTracker gameTime)
		{
			m_ObjContainer.Update(gameTime, new Microsoft.Xna.Framework.Point(0, 0));
			// Countdown in milliseconds: from its start of 100 it goes negative after just over
			// 100 ms of elapsed time, and is then reset to a value from GetRandInt(700, 3000).
			m_iSpawnRate -= gameTime.ElapsedMilli;
			if (m_iSpawnRate < 0)
			{
				float iRand = RandomGen.GetRand(0, 1);
				
				m_iSpawnRate = RandomGen.GetRandInt(700, 3000);
			}
		}
	}
}
