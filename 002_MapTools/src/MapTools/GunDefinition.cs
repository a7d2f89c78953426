using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace MapTools
{
	/// <summary>
	/// Shot settings held in public mutable fields. The constructor fills in defaults, and callers
	/// change fields afterwards.
	/// </summary>
	public class BulletDefinition
	{
		//shot display graphic
		public int BulletGraphicIndex;

		//offset for graphic from player's position
		public Vector2 BulletOffset;

		//time for shot to expire
		public int BulletExpireTime;
		public float BulletMaxDistance;

		//damage done by shot
		public float BulletDamage;


		//effect of gravity on shot
		public float GravityEffect;

		//determines how to spread shots when enemies are shooting
		public int ShotSize;

		//used for walls
		public int CollisionGroup;

		//used by spread and shotgun shots
		public bool PiercesTargets;
		public bool PiercesLand;

		//how fast animation plays
		public int BulletGraphicAnimSpeed;

		//bullet does damage continuously
		public bool ContinuousDamage;


		//bullets bounce off player
		public float BouncePow;

		//bullets spawn objects when they die
		public GunDefinition DeathGun;

		//default constructor
		public BulletDefinition(int collisionGroup)
		{
			CollisionGroup = collisionGroup;
			// The bullet model index is looked up every time a definition is built.
			BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/bullet");
			BulletOffset = new Vector2();

			// Defaults: expiry 100000, range 5000, damage 30. A gun that needs something else
			// changes them after construction.
			BulletExpireTime = 100000;
			BulletMaxDistance = 5000;

			BulletDamage = 30;
			GravityEffect = 0;

			ShotSize = 20;

			PiercesLand = false;
			PiercesTargets = false;
			BulletGraphicAnimSpeed = 100;

			ContinuousDamage = false;

			BouncePow = -1;
			DeathGun = null;
		}
	}

	//used by the enemies and the player to spawn bullets
	public class GunDefinition
	{
		//the wait time before firing again
		public int WaitTime;

		//auto fire or manual fire. This is also used by the enemies to determine when they are shooting
		public bool ManualFire;

		//sound effect that the gun makes
		public SoundEffect Sfx;

		//randomize pitch when firing sound
		public bool RandomizePitch;

		//angle that bullets get shot
		public float ShotAngle;

		//spread of spray patterns
		public float SpreadDistance;

		//number of bullets per shot
		public int NumBulletsPerShot;

		//used at differen locations in code. Usually to decrease distance covered by bullets after a certain time
		public float BulletSpreadScaling;

		//randomize the spread
		public bool RandomizeSpread;

		//speed of shot
		public float ShotSpeed;

		//where bullet comes from
		public Vector2 ShotOffset;

		//kick back from gun
		public Vector2 KickBack;


		//Drawable gun graphic
		public int GunGraphicIndex;

		//graphic offset from player/enemy
		public Vector2 GunGraphicOffset;

		//how much to scale drawable gun graphic
		public float GunScale;

		//number of bullets per brust
		public int NumBurstBullets;

		//number of frames between burst bullets
		public int BurstBulletDelays;

		public BulletDefinition BulletDefinition;

		//constructor that takes in all values
		public GunDefinition(int waitTime, bool manual, SoundEffect sfx, bool randomizePitch, float shotangle, float shotspeed, float bulletspreaddistance,
			int numbullets, float bulletspreadscaling, bool randomizespread, Vector2 shotoffset, Vector2 kickback, int gunGraphicIndex, Vector2 gunOffset, float gunScale,
			BulletDefinition bulletDef)
		{
			WaitTime = waitTime;
			ManualFire = manual;
			Sfx = sfx;
			RandomizePitch = randomizePitch;

			ShotAngle = shotangle;
			ShotSpeed = shotspeed;
			SpreadDistance = bulletspreaddistance;
			NumBulletsPerShot = numbullets;
			BulletSpreadScaling = bulletspreadscaling;
			RandomizeSpread = randomizespread;
			ShotOffset = shotoffset;
			KickBack = kickback;

			GunGraphicIndex = gunGraphicIndex;
			GunGraphicOffset = gunOffset;
			GunScale = gunScale;

			BulletDefinition = bulletDef;

			// Burst values are not constructor parameters. Every gun starts with one-bullet bursts
			// and no delay.
			NumBurstBullets = 1;
			BurstBulletDelays = 0;
		}
	}
}
