/*
 * A falling gun pickup is placed at a random point, pulled down by gravity each Update, moved by
 * LevelObject and drawn as a brown cube. When the player touches it, Collide picks one of eight
 * gun setups at random and hands it to the player. It then spawns a fresh pickup and flags itself
 * for removal after freeing its cube.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Renderer;
using Primitives3D;

namespace MapTools
{
	//Pickups that allow player to upgrade guns
	public class PlayerPickup : LevelObject
	{
		CubePrimitive m_cube;
		SoundEffect m_pickup;

		/// <summary>
		/// Builds a 60 by 60 pushable, solid body in collision group 5; the sound and cube are
		/// created once per pickup.
		/// </summary>
		public PlayerPickup(ObjectContainer container) : base(60, 60, true, true, 5, container)
		{
			m_pickup = SoundManager.GetSoundEffect("sfx/powerup");
			m_cube = new CubePrimitive(SceneRenderer.GetGraphicsDevice(), 0.6f);

			//keep random choosing spawning location until it is inside the level
			do
			{
				// A point is redrawn while X is above 3100 and Y is below 2750, so (3500, 2500) is
				// rejected while (3500, 3000) or (2500, 2500) is kept.
				Position = new Vector2(RandomGen.GetRand(2200, 4200), RandomGen.GetRand(2100, 3400));
			} while (Position.X > 3100 && Position.Y < 3300 && Position.Y < 2750);                
		}

		//upgrade the gun and play a sound when the player picks it up
		public override void Collide(CollisionResult r, LevelObject c)
		{
			base.Collide(r, c);

			//only player has interactions with this
			if (c != null && c.Shape.CollisionGroup == 1)
			{
				// Group 1 is taken as the player, so this cast relies on only Player objects using
				// that group.
				Player p = (Player)c;

				GunDefinition newGun;

				string name;
				// One bullet setup in group 3 is shared with the chosen gun, and some cases change
				// its fields before building the gun.
				BulletDefinition bulletDef = new BulletDefinition(3);

				// Any result outside 0 to 7 falls through to the default handgun.
				switch (RandomGen.GetRandInt(0, 8))
				{
					//add simple handgun
					case 0:
						newGun = new GunDefinition(100, true, SoundManager.GetSoundEffect("sfx/handgun"), false, 0, 2000, 0, 1,1, false
						, new Vector2(), new Vector2(-500,0), CharacterModelsContainer.GetModelIndex("images/guns/handgun"), new Vector2(), 0.05f,bulletDef);
						name = "handgun";
						break;

					//add machine gun
					case 1:
						newGun = new GunDefinition(100, false, SoundManager.GetSoundEffect("sfx/machinegun"), true, 0, 1500, 0, 1, 1, true
						, new Vector2(), new Vector2(-300, 0), CharacterModelsContainer.GetModelIndex("images/guns/machinegun"), new Vector2(), 0.05f,bulletDef);
						name = "machinegun";
						break;

					//add shot gun
					case 2:
						// Shotgun pellets stop after 300 units instead of the default 5000.
						bulletDef.BulletMaxDistance = 300;
						newGun = new GunDefinition(300, true, SoundManager.GetSoundEffect("sfx/shotgun"), false, -0.2f, 2000, 0.7f, 7, 0.5f, true
						, new Vector2(),new Vector2(-1500,0), CharacterModelsContainer.GetModelIndex("images/guns/machinegun"), new Vector2(), 0.05f,bulletDef);
						name = "shotgun";
						break;

					//add dual pistols
					case 3:
						newGun = new GunDefinition(100, true, SoundManager.GetSoundEffect("sfx/handgun"), false, MathHelper.PiOver2, 2000, MathHelper.Pi, 2, 1, false
						, new Vector2(), new Vector2(0, 0), CharacterModelsContainer.GetModelIndex("images/guns/dualguns"), new Vector2(), 0.05f,bulletDef);
						name = "dual handguns";
						break;

					//add submachine jetpack
					case 4:
						newGun = new GunDefinition(100, false, SoundManager.GetSoundEffect("sfx/machinegun"), true, MathHelper.PiOver2, 2000, 0.7f, 7, 0.5f, true
						, new Vector2(), new Vector2(0, 300), CharacterModelsContainer.GetModelIndex("images/guns/handgun"), new Vector2(), 0.05f, bulletDef);
						name = "machine gun jetpack";
						break;

					//add submachine stream
					case 5:
						bulletDef.BulletDamage = 50;
						bulletDef.GravityEffect = 1;
						newGun = new GunDefinition(100, false, SoundManager.GetSoundEffect("sfx/machinegun"), true, -0.5f, 2500, 0.7f, 1, 1, false
						, new Vector2(), new Vector2(-100, 0), CharacterModelsContainer.GetModelIndex("images/guns/handgun"), new Vector2(), 0.05f, bulletDef);
						name = "stream gun";
						break;

					//Revolver
					case 6:
						bulletDef.BulletDamage = 60;
						newGun = new GunDefinition(160, true, SoundManager.GetSoundEffect("sfx/handgun"), false, 0, 3000, 0, 1, 1, false
						, new Vector2(), new Vector2(-800, 0), CharacterModelsContainer.GetModelIndex("images/guns/revolver"), new Vector2(), 0.05f, bulletDef);
						name = "revolver";
						break;

					//Minigun
					case 7:
						newGun = new GunDefinition(50, false, SoundManager.GetSoundEffect("sfx/machinegun"), true, 0, 1500, 0.4f, 3, 1, true
						, new Vector2(), new Vector2(-1000, 304), CharacterModelsContainer.GetModelIndex("images/guns/minigun"), new Vector2(), 0.05f, bulletDef);
						name = "minigun";
						break;

					//default
					default:
						newGun = new GunDefinition(100, true, SoundManager.GetSoundEffect("sfx/handgun"), false, 0, 2000, 0, 1, 1, false
						, new Vector2(), new Vector2(-500, 0), CharacterModelsContainer.GetModelIndex("images/guns/handgun"), new Vector2(), 0.05f,bulletDef);
						name = "handgun";
						break;
				}

				//set gun and create a new one for the next area of the level
				p.SetGun(newGun, name);
				// The replacement is added before this one is flagged, so a pickup stays in the
				// level.
				m_objContainer.AddObject(new PlayerPickup(m_objContainer));
				SoundManager.AddSoundToPlay(m_pickup, 1, 0, 0);
				Destroy = true;
				// The cube is freed here, so Draw must not run for this object once Destroy is
				// set.
				m_cube.Dispose();
			}
		}

		public override void Draw(TimeTracker gameTime, Matrix view, Matrix projection, Vector3 camPos)
		{
			base.Draw(gameTime, view, projection, camPos);
			// The 2D X becomes the 3D Z and Y stays Y, both scaled down by 100: position (3000,
			// 2500) gives (0, 25, 30).
			Matrix world = Matrix.CreateTranslation(new Vector3(0, m_shape.Position.Y, m_shape.Position.X) / 100f);

			m_cube.Draw(world, view, projection, Color.Brown, 0, camPos);
		}

		public override void Update(TimeTracker gameTime)
		{
			// Gravity is added before base.Update so that the speed cap and movement there include
			// it.
			m_vVelocity.Y -= Constants.GRAVITY * gameTime.FractionOfSecond;

			base.Update(gameTime);
		}
	}
}
