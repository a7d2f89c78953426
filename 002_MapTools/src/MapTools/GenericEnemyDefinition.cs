using System.Collections.Generic;
using Renderer;
using SceneComponents;
using Renderer3D;
using Primitives3D;
using Microsoft.Xna.Framework;
using Magic;

namespace MapTools
{
    /// <summary>
    /// Tuning data for one enemy type. ModelIndex is a CharacterModelsContainer index.
    /// </summary>
    public class GenericEnemyDefinition
    {
        public int Width;
        public int Height;
        public float Health;
        public int ModelIndex;

        public float Speed;
        public float JumpPower;
        public int JumpFrequency;
        public float DashSpeed;
        public int DashFrequency;
        public int DashDuration;
        public bool DefendsForward;
        public List<GunDefinition> HeldGunDefinitions;
        public List<GunDefinition> DeathGunDefinitions;
        public bool Flies;
        public float FlyTurnSpeed;
        public bool ChasesPlayer;

        public float DangerLevel;

        public GenericEnemyDefinition RageDefinition;


        public GenericEnemyDefinition(int width, int height, float health, int modelIndex)
        {
            Width = width;
            Height = height;
            Health = health;
            ModelIndex = modelIndex;

            // Defaults effectively turn off jumping and dashing: the frequency values are very
            // large and the dash duration is 0. Enemies walk at 500 and do not fly or chase.
            Speed = 500;
            JumpPower = 00;
            JumpFrequency = 10000;
            DashSpeed = 1;
            DashFrequency = 100000;
            DashDuration = 0;
            Flies = false;
            FlyTurnSpeed = 00;
            ChasesPlayer = false;
            HeldGunDefinitions = new List<GunDefinition>();
            DeathGunDefinitions = new List<GunDefinition>();
            DangerLevel = 1;
            DefendsForward = false;
            // Null means the enemy has no rage form.
            RageDefinition = null;
        }
    }
}
