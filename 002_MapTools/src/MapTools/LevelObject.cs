using System;
using Microsoft.Xna.Framework;
using Renderer;

namespace MapTools
{
	//This class makes use of the Shape class to define physical objects in the game. This class defines
	//the interaction of these objects with the level, and with each other.
	public abstract class LevelObject
	{
		//Make sure to call this in any children. This should be called first.
		public LevelObject(int width, int height, bool pushable, bool solid, int collisionGroup, ObjectContainer objContainer)
		{
			// This calls the virtual Init, so an override runs before the derived constructor body
			// has set any fields.
			Init(width, height, pushable, solid, collisionGroup, objContainer);            
		}

		//Initialize properties of the character
		public virtual void Init(int width, int height, bool pushable, bool solid, int collisionGroup, ObjectContainer objContainer)
		{
			m_objContainer = objContainer;

			// Init can run again on an existing object. The shape is reset instead of being
			// replaced.
			if (m_shape == null)
				m_shape = new RectShape(new Rectangle(0, 0, width, height));
			else
				m_shape.ReInit(new Rectangle(0, 0, width, height));

			m_shape.CollisionGroup = collisionGroup;

			// Every flag is reset here so a reused object starts from a clean state.
			m_vVelocity = new Vector2(0, 0);
			m_bOnGround = false;
			m_bPushable = pushable;
			m_bIsSolid = solid;

			m_bActive = true;
			m_bDestroy = false;

			m_iGroundWait = 0;
		}

		public bool Destroy
		{
			get
			{
				return m_bDestroy;
			}
			set
			{
				m_bDestroy = value;
			}
		}

		public bool Active
		{
			get
			{
				return m_bActive;
			}
			set
			{
				m_bActive = value;
			}
		}

		public bool Pushable
		{
			get
			{
				return m_bPushable;
			}

			set
			{
				m_bPushable = value;
			}
		}

		public bool Solid
		{
			get
			{
				return m_bIsSolid;
			}
		}

		public Vector2 Position
		{
			get
			{
				return m_shape.Position;
			}

			set
			{
				m_shape.Position = value;
			}
		}

		public Vector2 Velocity
		{
			get
			{
				return m_vVelocity;
			}

			set
			{
				m_vVelocity = value;
			}
		}

		public virtual void Update(TimeTracker gameTime)
		{
			//Don't allow speedup depending on resolution
			if (m_vVelocity.Length() > Constants.TERMINAL_VELOCITY)
			{
				m_vVelocity.Normalize();
				m_vVelocity *= Constants.TERMINAL_VELOCITY;
			}

			//So objects don't collide with player over and over because one frame is on the ground
			if (m_bOnGround)
			{
				// The first update with the flag set and no wait adds elapsed time. The next
				// update clears the flag, provided some time was added.
				if (m_iGroundWait > 0)
				{
					m_bOnGround = false;
					m_iGroundWait = 0;
				}
				else
					m_iGroundWait += gameTime.ElapsedMilli;
			}

			//properly account for time
			Position += gameTime.FractionOfSecond * m_vVelocity;

			//Some collision groups ignore the ground collisions
			if (m_shape.CollisionGroup != 8 && 
				m_shape.CollisionGroup != 7)
			{
				//collide with the solid background tiles. 8 iterations is just a cap
				CheckCollisionsLevel(gameTime,1);
			}
		}

		//access method for shape
		public RectShape Shape
		{
			get
			{
				return m_shape;
			}
		}


		//This method takes in all of the background tiles and moves the entity out of them
		public void CheckCollisionsLevel(TimeTracker gameTime, int iteration)
		{
			//test for collision. Stop once there are no overlaps
			CollisionResult r = m_objContainer.Level.DoesCollideLevel(this,true);
			if (r.collides)
			{
                CollisionResult result = r;

				//move the character by a normal direction of the escape vector
				if (m_bPushable)
				{
					Position -= result.escapeVector * 1f;
					Vector2 esc = result.escapeVector;
					esc.Normalize();

					//remove the velocity in the direction of the escape vector
					float velAlongEsc = Vector2.Dot(esc, m_vVelocity);

					//theoretically should never be false because this returned a collision
					if (velAlongEsc <= m_vVelocity.Length())
					{
						m_vVelocity -= esc * velAlongEsc;

						// An escape with negative Y counts as standing on the ground.
						if (esc.Y < 0)
							m_bOnGround = true;
					}

					if(iteration < MAX_ITER)
						CheckCollisionsLevel(gameTime, iteration + 1);
				}
			}
		}

		//this method checks the current object with another (mostly used for the player and enemies)
		public void CheckCollisionsObject(TimeTracker gameTime, LevelObject o, CollisionResult collideResult)
		{
			// The caller reuses the result object, so it is cleared first. A skipped check then
			// reads as no collision.
			collideResult.collides = false;

			if (Active && o.Active)
			{
				// Relative velocity is passed, so two objects moving together count as still
				// relative to each other.
				CollisionShape.CheckCollision(Shape, o.Shape, Velocity - o.Velocity, false,collideResult);

				if (collideResult.collides)
				{
					// Only this object's Collide runs. o is not notified by this call.
					Collide(collideResult,o);
				}
			}
		}

		//Virtual method to be overridden by classes extending this
		public virtual void Collide(CollisionResult r, LevelObject c)
		{
		}

		//These should be overriden by only the player, enemies, and debris
		public virtual void Draw(TimeTracker gameTime,Matrix view, Matrix projection, Vector3 camPos)
		{
		}

		const int MAX_ITER = 8;
		
		protected RectShape m_shape;
		//velocity of the object
		protected Vector2 m_vVelocity;

		//have to skip at least one frame when touching the ground to avoid redundant collisions
		protected bool m_bOnGround;

		//determine if another object should be able to push this object or if it's static
		protected bool m_bIsSolid;
		protected bool m_bPushable;

		//active and destroy flags
		protected bool m_bActive;
		protected bool m_bDestroy;
		/// <summary>
		/// Milliseconds, accumulated from ElapsedMilli.
		/// </summary>
		int m_iGroundWait;
		protected ObjectContainer m_objContainer;
	}
}
