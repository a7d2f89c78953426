/*
 * Builds a new enemy definition for one enemy type. Each call looks up the type's model, and any
 * bullet or gun graphics, by content path. Each case passes three numbers and a model index to
 * GenericEnemyDefinition, then adjusts Speed, DangerLevel and any jump, dash or forward-defence
 * settings. Some cases also attach guns to the held-gun or death-gun lists. NarratedEnemySpawner
 * reads DangerLevel in two ways: a pattern is offered only once its DangerLevel is at most 1.25
 * plus height/120, and its pick weight is 5 minus DangerLevel. So the values here control both
 * when a type first appears and how often it is picked.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MapTools
{
    public static class EnemyDefinitionCreator
    {
        /// <summary>
        /// Returns a freshly constructed GenericEnemyDefinition on every call, with new bullet and
        /// gun definitions too. A caller that changes one result, as NarratedEnemySpawner does with
        /// DangerLevel, therefore does not affect later results.
        /// </summary>
        public static GenericEnemyDefinition GenerateEnemyDefenition(ENEMY_TYPES t)
        {
            // Every switch section, including default, assigns gdef before its break, which is
            // what lets it be returned without an initial value.
            GenericEnemyDefinition gdef;

            switch (t)
            {
                case ENEMY_TYPES.ZOMBIE:
                    // Speed is scaled from the constructor's value, here down to 70%. DangerLevel
                    // 0.8 is already under the 1.25 floor, so this type is offered from height 0
                    // with weight 4.2.
                    gdef = new GenericEnemyDefinition(71, 104, 50,CharacterModelsContainer.GetModelIndex("images/enemies/zombie"));
                    gdef.Speed *= 0.7f;
                    gdef.DangerLevel = 0.8f;

                    break;
                case ENEMY_TYPES.SKELETON:
                    // DangerLevel 1 keeps this type available from height 0. Speed is left at the
                    // constructor value.
                    gdef = new GenericEnemyDefinition(80, 100, 50, CharacterModelsContainer.GetModelIndex("images/enemies/skeleton"));
                   gdef.DangerLevel = 1f;
                    break;
                case ENEMY_TYPES.SPEARMAN:
                    gdef = new GenericEnemyDefinition(97, 115, 50, CharacterModelsContainer.GetModelIndex("images/enemies/spearman"));
                    gdef.DangerLevel = 1f;

                   break;
                case ENEMY_TYPES.RUNNER:
                    // Uses the walker model and raises Speed by 10%.
                    gdef = new GenericEnemyDefinition(66, 80, 50, CharacterModelsContainer.GetModelIndex("images/enemies/walker"));
                    gdef.DangerLevel = 1f;
                    gdef.Speed *= 1.1f;
                    break;
                case ENEMY_TYPES.SKURRYBOT:
                    gdef = new GenericEnemyDefinition(83, 90, 50, CharacterModelsContainer.GetModelIndex("images/enemies/skurrybot"));
                    gdef.DangerLevel = 1f;

                    break;
                    
                case ENEMY_TYPES.ZOMBIE_LEAP:
                    // The third constructor argument is 20 here, as in SLIMEBOOM, where most types
                    // pass 50. DangerLevel 2 unlocks at height 90, since 1.25 + 90/120 = 2.
                    gdef = new GenericEnemyDefinition(100, 100, 20, CharacterModelsContainer.GetModelIndex("images/enemies/zombieleap"));
                 
                    // JumpFrequency and JumpPower are set only in this case and in SLIME, JUMPBOT
                    // and SLIMEBOOM. Every other type keeps the values the constructor gave them.
                    gdef.JumpFrequency = 500;
                    gdef.JumpPower = 1000;
                    gdef.Speed *= 1.3f;
                    gdef.DangerLevel = 2f;

                    break;

                case ENEMY_TYPES.SLIME:
                    gdef = new GenericEnemyDefinition(102, 76, 50, CharacterModelsContainer.GetModelIndex("images/enemies/slime"));
                   
                    // Shares JumpPower 1000 with ZOMBIE_LEAP but uses JumpFrequency 100 instead of
                    // 500.
                    gdef.JumpFrequency = 100;
                    gdef.JumpPower = 1000;
                    gdef.DangerLevel = 2f;

                    break;
                case ENEMY_TYPES.JUMPBOT:
                    gdef = new GenericEnemyDefinition(80,80, 50, CharacterModelsContainer.GetModelIndex("images/enemies/jumpbot"));
                   
                    gdef.JumpFrequency = 100;
                    gdef.JumpPower = 1000;
                    // DangerLevel 1.7 unlocks at height 54, from 120 × (1.7 − 1.25).
                    gdef.DangerLevel = 1.7f;

                    break;
                case ENEMY_TYPES.ZOMBIE_SPEED:
                    gdef = new GenericEnemyDefinition(114, 140, 50, CharacterModelsContainer.GetModelIndex("images/enemies/zombiespeed"));
                  
                    gdef.DangerLevel = 2.5f;
                    // Doubling is the largest Speed multiplier in this switch. DangerLevel 2.5
                    // unlocks at height 150 with weight 2.5.
                    gdef.Speed *= 2;

                    break;
                case ENEMY_TYPES.HORSE:
                    gdef = new GenericEnemyDefinition(216, 189, 50, CharacterModelsContainer.GetModelIndex("images/enemies/horse"));
                   
                    gdef.DangerLevel = 2f;
                    // DangerLevel 2 unlocks at height 90.
                    gdef.Speed *= 1.8f;

                    break;
                case ENEMY_TYPES.NINJA:
                    gdef = new GenericEnemyDefinition(70, 104, 50, CharacterModelsContainer.GetModelIndex("images/enemies/ninja"));
                   
                    gdef.Speed *= 1.3f;
                    // Only NINJA and ARMADILLO set DashDuration, DashSpeed and DashFrequency. Here
                    // duration and frequency are both 1000, while ARMADILLO uses 1000 and 2000.
                    gdef.DashDuration = 1000;
                    gdef.DashSpeed = 3;
                    gdef.DashFrequency = 1000;
                    gdef.DangerLevel = 2.2f;

                    break;
                case ENEMY_TYPES.SPIDERBOT:
                    gdef = new GenericEnemyDefinition(87, 190, 50, CharacterModelsContainer.GetModelIndex("images/enemies/spiderbot"));
                   
                    gdef.Speed *= 1.3f;
                    // DangerLevel 1.5 unlocks at height 30.
                    gdef.DangerLevel = 1.5f;

                    break;
                case ENEMY_TYPES.LONGLEGS:
                    gdef = new GenericEnemyDefinition(117, 198, 50, CharacterModelsContainer.GetModelIndex("images/enemies/longlegs"));
                    gdef.Speed *= 1.6f;
                    gdef.DangerLevel = 1.7f;
                    break;

                case ENEMY_TYPES.MEATBOI:
                    gdef = new GenericEnemyDefinition(130, 140, 80, CharacterModelsContainer.GetModelIndex("images/enemies/meatboi"));
                  
                    gdef.Speed *= 1.4f;
                    // DangerLevel 2.6 unlocks at height 162 with weight 2.4.
                    gdef.DangerLevel = 2.6f;

                    break;

                case ENEMY_TYPES.FLYBOT:
                    // The bullet definition is filled in before the gun that carries it is built.
                    // The gun then goes into HeldGunDefinitions, unlike the three cases below that
                    // fill DeathGunDefinitions.
                    BulletDefinition bulD = new BulletDefinition(4);
                    bulD.ShotSize = 30;
                    bulD.BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/enemies/bullets/barfBullet");
                    gdef = new GenericEnemyDefinition(92, 150, 100, CharacterModelsContainer.GetModelIndex("images/enemies/flybot"));
                  
                    gdef.HeldGunDefinitions.Add(new GunDefinition(2000, false, null, false, 0f, 1000, 0.5f, 5, 1f, false, new Vector2(), new Vector2(), -1, new Vector2(), 1f, bulD));

                    gdef.Speed *= 0.7f;
                    gdef.DangerLevel = 3.5f;

                    break;
                case ENEMY_TYPES.TOASTERBOT:
                    BulletDefinition toastBul = new BulletDefinition(4);
                    toastBul.ShotSize = 80;
                    // GravityEffect is set to 1 here, while FLYBOT's bullet leaves it at the
                    // BulletDefinition default.
                    toastBul.GravityEffect = 1f;
                    toastBul.BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/enemies/bullets/toast");
                    gdef = new GenericEnemyDefinition(100, 100, 50, CharacterModelsContainer.GetModelIndex("images/enemies/toasterbot"));

                    // The fifth argument is -π/2, the same value SLIMESPITTER and the three death
                    // guns use.
                    gdef.HeldGunDefinitions.Add(new GunDefinition(600, false, null, false, (float)-Math.PI / 2, 1400, 0f, 1, 1f, false, new Vector2(), new Vector2(), -1, new Vector2(), 1f, toastBul));

                    gdef.Speed *= 0.9f;
                    gdef.DangerLevel = 2.5f;

                    break;


                case ENEMY_TYPES.CENTISHOT:
                    BulletDefinition cebBul = new BulletDefinition(4);
                    cebBul.ShotSize = 50;
                    cebBul.BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/enemies/bullets/shooterBullet");
                    gdef = new GenericEnemyDefinition(80, 80, 50, CharacterModelsContainer.GetModelIndex("images/enemies/shooter"));

                    gdef.HeldGunDefinitions.Add(new GunDefinition(1500, false, null, false, 0, 850, 0f, 1, 1f, false, new Vector2(), new Vector2(), -1, new Vector2(), 1f, cebBul));
                    // Speed is set outright to 300 rather than scaled, as BOMBER also does.
                    gdef.Speed = 300;
                    gdef.DangerLevel = 3f;
                    break;


                case ENEMY_TYPES.ZOMBIE_PUKE:
                    gdef = new GenericEnemyDefinition(160, 160, 50, CharacterModelsContainer.GetModelIndex("images/enemies/zombiepuke"));
                    
                    gdef.Speed *= 0.8f;
                    gdef.DangerLevel = 3.5f;

                    BulletDefinition pukeBul = new BulletDefinition(4);
                    pukeBul.ShotSize = 30;
                    pukeBul.GravityEffect = .4f;
                    pukeBul.BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/enemies/bullets/barfBullet");

                    // The fifth argument, -1.9f + 1.3f, evaluates to -0.6.
                    gdef.HeldGunDefinitions.Add(new GunDefinition(1500, false, null, false, -1.9f + 1.3f, 1500, 0.1f, 6, 0.5f, true, new Vector2(), new Vector2(),-1,new Vector2(),1f,pukeBul));


                    break;
                case ENEMY_TYPES.SLIMESPITTER:
                    BulletDefinition slimePBul = new BulletDefinition(4);
                    slimePBul.ShotSize = 50;
                    slimePBul.GravityEffect = 1f;
                    slimePBul.BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/enemies/bullets/slimespit");
                    gdef = new GenericEnemyDefinition(132, 90, 50, CharacterModelsContainer.GetModelIndex("images/enemies/slimespitter"));

                    gdef.HeldGunDefinitions.Add(new GunDefinition(1300, false, null, false, (float)-Math.PI / 2, 1600, 0.8f, 3, 1f, false, new Vector2(), new Vector2(), -1, new Vector2(), 1f, slimePBul));

                   
                    gdef.DangerLevel = 3f;

                    break;
                case ENEMY_TYPES.BOMBER:
                    // The chain here is: the bomber's held gun fires compBul, compBul carries
                    // boomGun as its DeathGun, and boomGun fires boomBul. Each inner piece is
                    // built before the piece that holds it.
                    BulletDefinition compBul = new BulletDefinition(4);
                    compBul.ShotSize = 60;
                    compBul.GravityEffect = 1f;
                    compBul.BouncePow = .5f;
                    compBul.BulletExpireTime = 500;
                    compBul.BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/enemies/bullets/slimespit");

                    BulletDefinition boomBul = new BulletDefinition(4);
                    boomBul.BulletExpireTime = 100;
                    boomBul.BulletDamage = 100;
                    boomBul.PiercesTargets = true;
                    boomBul.PiercesLand = true;
                    boomBul.ShotSize = 150;

                    boomBul.BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/explosion");

                    // This is the only gun in the switch that receives a sound effect and a model
                    // index. Every other gun passes null and -1 in those positions.
                    GunDefinition boomGun = new GunDefinition(50, false, SoundManager.GetSoundEffect("sfx/machinegun"), true, 0, 0f, 0f, 1, 1f, true, new Vector2(), new Vector2(-1000, 304), CharacterModelsContainer.GetModelIndex("images/guns/minigun"), new Vector2(-110, -30), 0.07f, boomBul);

                    compBul.DeathGun = boomGun;

                    gdef = new GenericEnemyDefinition(67, 115, 50, CharacterModelsContainer.GetModelIndex("images/enemies/bomber"));

                    gdef.HeldGunDefinitions.Add(new GunDefinition(1500, false, null, false, -0.5f, 1300, 0f, 1, 1f, false, new Vector2(), new Vector2(), -1, new Vector2(), 1f, compBul));

                    
                    gdef.Speed = 300;
                    gdef.DangerLevel = 2.7f;
                    break;
                case ENEMY_TYPES.ZOMBIE_FAT:
                    // ZOMBIE_FAT, SLIMEBOOM and BOMBBOT add their gun to DeathGunDefinitions
                    // instead of the held list. Each builds its own BulletDefinition with the
                    // explodeBullet graphic.
                    gdef = new GenericEnemyDefinition(124, 160, 80, CharacterModelsContainer.GetModelIndex("images/enemies/zombiefat"));
                   
                    gdef.DangerLevel = 3f;

                    BulletDefinition explodeBul = new BulletDefinition(4);
                    explodeBul.ShotSize = 50;
                    explodeBul.GravityEffect = 1f;
                    explodeBul.BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/enemies/bullets/explodeBullet");

                    gdef.DeathGunDefinitions.Add(new GunDefinition(1200, false, null, false, (float)-Math.PI / 2, 2000, 0.7f, 6, 0.6f, true, new Vector2(), new Vector2(), -1, new Vector2(), 1f, explodeBul));

                    break;
                case ENEMY_TYPES.SLIMEBOOM:
                     gdef = new GenericEnemyDefinition(160, 110, 20, CharacterModelsContainer.GetModelIndex("images/enemies/slimeboom"));
                   
                        gdef.DangerLevel = 3f;

                        gdef.JumpFrequency = 2000;
                        gdef.JumpPower = 800;
                        gdef.Speed *= 1.3f;

                        // The numbered variable names are needed because all sections of a C#
                        // switch share one declaration space, so explodeBul cannot be declared
                        // again.
                        BulletDefinition explodeBul2 = new BulletDefinition(4);
                        explodeBul2.ShotSize = 50;
                        explodeBul2.GravityEffect = 1f;
                        explodeBul2.BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/enemies/bullets/explodeBullet");

                        gdef.DeathGunDefinitions.Add(new GunDefinition(1200, false, null, false, (float)-Math.PI / 2, 2000, 0.7f, 6, 0.6f, true, new Vector2(), new Vector2(), -1, new Vector2(), 1f, explodeBul2));
                    

                    break;
                case ENEMY_TYPES.BOMBBOT:
                    gdef = new GenericEnemyDefinition(101, 80, 50, CharacterModelsContainer.GetModelIndex("images/enemies/bombbot"));
                    
                    gdef.DangerLevel = 3.5f;

                    BulletDefinition explodeBul3 = new BulletDefinition(4);
                    explodeBul3.ShotSize = 50;
                    explodeBul3.GravityEffect = 1f;
                    explodeBul3.BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/enemies/bullets/explodeBullet");

                    // Differs from the other two death guns only in its seventh, ninth and tenth
                    // arguments: 1f, 1f, false instead of 0.7f, 0.6f, true.
                    gdef.DeathGunDefinitions.Add(new GunDefinition(1200, false, null, false, (float)-Math.PI / 2, 2000, 1f, 6, 1f, false, new Vector2(), new Vector2(), -1, new Vector2(), 1f, explodeBul3));


                    break;

                case ENEMY_TYPES.KNIGHT:
                    gdef = new GenericEnemyDefinition(83, 100, 50, CharacterModelsContainer.GetModelIndex("images/enemies/knight"));
                   
                    // DefendsForward is set only for KNIGHT and SHIELDBOT. Both have DangerLevel
                    // 3.5, which unlocks at height 270 with weight 1.5.
                    gdef.DefendsForward = true;
                    gdef.Speed *= 0.6f;
                    gdef.DangerLevel = 3.5f;

                    break;
                case ENEMY_TYPES.SHIELDBOT:
                        gdef = new GenericEnemyDefinition(85, 100, 50, CharacterModelsContainer.GetModelIndex("images/enemies/shieldbot"));
                      
                        gdef.DefendsForward = true;
                        gdef.Speed *= 0.8f;
                        gdef.DangerLevel = 3.5f;

                        break;
                case ENEMY_TYPES.ZOMBIE_BIG:
                    gdef = new GenericEnemyDefinition(190, 190, 150, CharacterModelsContainer.GetModelIndex("images/enemies/zombiebig"));
                   
                    gdef.Speed *= 0.6f;
                    // DangerLevel 4, shared with DRAGON, ARMADILLO and BIGBOT, is the highest in
                    // the switch. It needs height 330 and gets the lowest weight, 1.
                    gdef.DangerLevel = 4f;

                    break;
                case ENEMY_TYPES.DRAGON:
                    gdef = new GenericEnemyDefinition(264, 184, 140, CharacterModelsContainer.GetModelIndex("images/enemies/dragon"));
                  
                    gdef.DangerLevel = 4f;
                    gdef.Speed *= 1.2f;

                    break;
                case ENEMY_TYPES.ARMADILLO:
                    gdef = new GenericEnemyDefinition(160, 90, 120, CharacterModelsContainer.GetModelIndex("images/enemies/armadillo"));
                   
                    gdef.Speed *= 0.8f;
                    gdef.DashDuration = 1000;
                    gdef.DashFrequency = 2000;
                    gdef.DashSpeed = 2.3f;
                    gdef.DangerLevel = 4f;

                    break;
                case ENEMY_TYPES.BIGBOT:
                    gdef = new GenericEnemyDefinition(207, 190, 180, CharacterModelsContainer.GetModelIndex("images/enemies/bigbot"));
                   
                    gdef.Speed *= 0.6f;
                    gdef.DangerLevel = 4f;

                    break;

                default:
                    // Any type without its own case gets a cube placeholder model and keeps the
                    // constructor's Speed and DangerLevel.
                    gdef = new GenericEnemyDefinition(50, 80, 50, CharacterModelsContainer.GetModelIndex("Models/quickCube"));
             
                    break;
            }

            return gdef;
        }
    }
}
