/*
 * Builds preset weapons and installs them on one player. Init stores the Player and
 * ObjectContainer in static fields. After that, each Generate method creates a BulletDefinition
 * (every one starts from BulletDefinition(3) and changes fields through an object initializer),
 * wraps it in a GunDefinition whose last argument is that bullet, and passes the gun and a display
 * label to Player.SetGun. Some weapons nest definitions: a bullet's DeathGun holds another
 * GunDefinition with its own bullet, so the innermost piece is built first. GenerateDualShotty and
 * GenerateDualUzi also install a second gun with SetSecondaryGun. Nothing is cached, so every call
 * builds new definitions and repeats the sound and model lookups.
 */
using System;
using MapTools;
using Microsoft.Xna.Framework;

namespace NarrativeManager;

/// <summary>
/// The state is static, so there is one target player for the whole class, and calling Init again
/// redirects every later Generate call.
/// </summary>
public static class WeaponGenerator
{
    /// <summary>
    /// Receives every gun built here. It stays null until Init runs, so a Generate call before Init
    /// throws NullReferenceException when it reaches SetGun.
    /// </summary>
    private static Player m_player;
    private static ObjectContainer m_objContainer;

    /// <summary>
    /// Must run before any Generate method. The arguments are stored without checks, so a null
    /// player only fails at the first Generate call.
    /// </summary>
    public static void Init(Player player, ObjectContainer ObjContainer)
    {
        m_player = player;
        m_objContainer = ObjContainer;
    }

    public static void GenerateNilGun()
    {
        // Passes null where the other guns pass a sound effect and -1 where they pass a looked-up
        // model index, with the label "No Weapon".
        var bData = new BulletDefinition(3);
        var gData = new GunDefinition(100,true,null,false,0,2000,0,0,1,false,new Vector2(),new Vector2(0,0),-1,new Vector2(-70,-26),0.1f,bData);
        m_player.SetGun(gData,"No Weapon");
    }
    
    public static void GenerateHandgun()
    {
        // The handgun is the plainest template here: a default bullet, with the sound and model
        // looked up by asset path and the label passed separately to SetGun.
        var bData = new BulletDefinition(3);
        var gData = new GunDefinition(100,true,SoundManager.GetSoundEffect("sfx/handgun"),false,0,2000,0,1,1,false,new Vector2(),new Vector2(-500,0),CharacterModelsContainer.GetModelIndex("images/guns/handgun"),new Vector2(-70,-26),0.1f,bData);
        m_player.SetGun(gData,"Handgun");
    }

    public static void GenerateMachinegun()
    {
        var bData = new BulletDefinition(3);
        var gData = new GunDefinition(100,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,0,1500,0,1,1,true,new Vector2(),new Vector2(-300,0),CharacterModelsContainer.GetModelIndex("images/guns/machinegun"),new Vector2(-100,-20),0.07f,bData);
        m_player.SetGun(gData,"Machine Gun");
    }

    public static void GenerateBubblegun()
    {
        // The gun arguments match the machine gun's apart from sound, model and offset vector. The
        // bullet has GravityEffect -1, the opposite sign of the +1 used by the thrown weapons,
        // plus BouncePow 0.8 and BulletExpireTime 3000.
        var bData = new BulletDefinition(3) { GravityEffect = -1f, BouncePow = 0.8f, BulletExpireTime = 3000};
        var gData = new GunDefinition(100,false,SoundManager.GetSoundEffect("sfx/bubblegun"),true,0,1500,0,1,1,true,new Vector2(),new Vector2(-300,0),CharacterModelsContainer.GetModelIndex("images/guns/bubblegun"),new Vector2(-50,-20),0.07f,bData);
        m_player.SetGun(gData,"Bubble Gun");
    }

    public static void GenerateShotgun()
    {
        // BulletMaxDistance 400 caps the bullet. GenerateDualShotty reuses this same gun argument
        // list, changing the vector from (-1500,0) to (-1000,0) and the model and offset.
        var bData = new BulletDefinition(3) { BulletMaxDistance = 400 };
        var gData = new GunDefinition(300,true,SoundManager.GetSoundEffect("sfx/shotgun"),false,-0.2f,2000,0.7f,7,0.5f,true,new Vector2(),new Vector2(-1500,0),CharacterModelsContainer.GetModelIndex("images/guns/shotgun"),new Vector2(-50,-30),0.07f,bData);
        m_player.SetGun(gData, "Shotgun");
    }

    public static void GenerateDualHandguns()
    {
        var bData = new BulletDefinition(3);
        // Passes π/2 ≈ 1.571 and π ≈ 3.142 in the fifth and seventh slots, where the handgun
        // passes 0 and 0, and passes 2 in the eighth slot where the handgun passes 1.
        var gData = new GunDefinition(100, true, SoundManager.GetSoundEffect("sfx/handgun"), false, (float)Math.PI / 2, 2000, (float)Math.PI, 2, 1f, false, new Vector2(),
            new Vector2(0, 0), CharacterModelsContainer.GetModelIndex("images/guns/dualguns"), new Vector2(-100, -25), 0.1f, bData);
        m_player.SetGun(gData,"Dual Handguns");
    }

    public static void GenerateButtGun()
    {
        var bData = new BulletDefinition(3);
        // Shares the fifth-slot π/2 with GenerateDualHandguns and the 0.7f, 7, 0.5f sequence with
        // the shotgun, and passes -1 for the model index.
        var gData = new GunDefinition(100,false,SoundManager.GetSoundEffect("sfx/buttgun"),true,(float)Math.PI / 2,2000,0.7f,7,0.5f,true,new Vector2(),new Vector2(0,300),-1,new Vector2(-50,0),0.1f,bData);
        m_player.SetGun(gData,"Butt Guns");
    }

    public static void GenerateRevolver()
    {
        // Raises BulletDamage to 60. GenerateLaserPistol repeats this gun's arguments and model,
        // but with the handgun sound, a zero vector and a piercing bullet of damage 20.
        var bData = new BulletDefinition(3) { BulletDamage = 60 };
        var gData = new GunDefinition(160,true,SoundManager.GetSoundEffect("sfx/revolver"),false,0,3000,0f,1,1f,false,new Vector2(),new Vector2(-800,0),CharacterModelsContainer.GetModelIndex("images/guns/revolver"),new Vector2(-70,-30),0.07f,bData);
        m_player.SetGun(gData,"Revolver");
    }

    public static void GenerateMinigun()
    {
        var bData = new BulletDefinition(3);
        var gData = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,0,1500,0.4f,3,1f,true,new Vector2(),new Vector2(-1000,304),CharacterModelsContainer.GetModelIndex("images/guns/minigun"),new Vector2(-110,-30),0.07f,bData);
        m_player.SetGun(gData,"Minigun");
    }

    public static void GenerateRocketLauncher()
    {
        // Chains four definitions: expl is fired by deathgun, deathgun is the rocket bullet's
        // DeathGun, and gData fires the rocket. Each level takes the one below it, which fixes the
        // build order expl, deathgun, bData, gData.
        var expl = new BulletDefinition(3) { BulletExpireTime = 100, BulletDamage = 100, PiercesTargets = true, PiercesLand = true, ShotSize = 500,BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/explosion")};
        var deathgun = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/explode"),true,0,0,0,1,1,true,new Vector2(), new Vector2(-1000, 304),CharacterModelsContainer.GetModelIndex("images/guns/minigun"),new Vector2(-110,-30),0.07f,expl);
        var bData = new BulletDefinition(3) { BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/rocket"),  ShotSize = 45, DeathGun = deathgun};
        var gData = new GunDefinition(600,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,0,1500,0,1,1,true,new Vector2(),new Vector2(-1400,304),CharacterModelsContainer.GetModelIndex("images/guns/rocketlauncher"),new Vector2(-50,-30),0.07f,bData);
        m_player.SetGun(gData,"Rocket Launcher");
    }

    public static void GenerateRocketMachine()
    {
        // Follows the same chain as GenerateRocketLauncher, but the explosion has damage 50
        // instead of 100 and ShotSize 200 instead of 500. The outer gun's first argument is 200
        // instead of 600.
        var expl = new BulletDefinition(3) { BulletExpireTime = 100, BulletDamage = 50, PiercesTargets = true, PiercesLand = true, ShotSize = 200,BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/explosion")};
        var deathgun = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/firecracker"),true,0,0,0,1,1,true,new Vector2(), new Vector2(-1400, 304),CharacterModelsContainer.GetModelIndex("images/guns/rocketmachine"),new Vector2(-110,-30),0.07f,expl);
        var bData = new BulletDefinition(3) { BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/rocket"),  ShotSize = 45, DeathGun = deathgun};
        var gData = new GunDefinition(200,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,0,1500,0,1,1,true,new Vector2(),new Vector2(-1000,304),CharacterModelsContainer.GetModelIndex("images/guns/rocketmachine"),new Vector2(-50,-30),0.07f,bData);
        m_player.SetGun(gData,"Rocket Machinegun");
    }

    public static void GenerateFountain()
    {
        var bData = new BulletDefinition(3) { GravityEffect = 1 };
        // Combines GravityEffect 1 with a fifth argument of -π/2 ≈ -1.571 and -1 for the model
        // index.
        var gData = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,-(float)Math.PI/2,1500,0.6f,3,1f,true,new Vector2(),new Vector2(),-1,new Vector2(-110,-30),0.07f,bData);
        m_player.SetGun(gData,"Fountain Gun");
    }

    public static void GenerateGrenadeLauncher()
    {
        // The explosion bullet is field-for-field the rocket launcher's. The grenade differs in
        // the projectile (gravity 1, bounce 0.7, expire time 2000) and in the outer gun, which
        // uses the throw sound and -1 for the model.
        var expl = new BulletDefinition(3) { BulletExpireTime = 100, BulletDamage = 100, PiercesTargets = true, PiercesLand = true, ShotSize = 500,BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/explosion")};
        var deathgun = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/explode"),true,0,0,0,1,1,true,new Vector2(), new Vector2(0,0),CharacterModelsContainer.GetModelIndex("images/guns/minigun"),new Vector2(-110,-30),0.07f,expl);
        
        var bData = new BulletDefinition(3)
        {
            ShotSize = 45,
            GravityEffect = 1,
            BulletExpireTime = 2000,
            BouncePow = 0.7f,
            BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/grenades"),
            DeathGun = deathgun
        };
        
        var gData = new GunDefinition(600,false,SoundManager.GetSoundEffect("sfx/throw"),true,-0.5f,2000,0,1,1,true,new Vector2(), new Vector2(0,0),-1,new Vector2(-110,-30),0.07f,bData);
        m_player.SetGun(gData,"Grenade Launcher");
    }

    public static void GenerateFlameThrower()
    {
        // Sets PiercesTargets and ContinuousDamage together with a near-zero BouncePow of 0.01.
        // GenerateSpikeTraps copies this bullet with ShotSize 60, expire time 7000 and its own
        // graphic.
        var bData = new BulletDefinition(3) { ShotSize = 80, GravityEffect = 1,  BouncePow = 0.01f, PiercesTargets = true, ContinuousDamage = true, BulletExpireTime = 4000, BulletDamage = 100, BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/flame") };
        var gData = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,-0.7f,1500,0.5f,1,0.8f,true,new Vector2(), new Vector2(-100,0),CharacterModelsContainer.GetModelIndex("images/guns/flamethrower"),new Vector2(-110,-30),0.07f,bData);
        m_player.SetGun(gData, "Flamethrower");
    }
    
    public static void GenerateSpikeTraps()
    {
        var bData = new BulletDefinition(3) { ShotSize = 60, GravityEffect = 1,  BouncePow = 0.01f, PiercesTargets = true, ContinuousDamage = true, BulletExpireTime = 7000, BulletDamage = 100, BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/spiketrap") };
        // Passes -π/2 in the fifth slot and 6 in the eighth, and uses 700 as the first argument.
        var gData = new GunDefinition(700,false,SoundManager.GetSoundEffect("sfx/throw"),true,-(float)Math.PI/2,1500,0.8f,6,0.8f,true,new Vector2(), new Vector2(),CharacterModelsContainer.GetModelIndex("images/guns/spiketrap"),new Vector2(-110,-30),0.07f,bData);
        m_player.SetGun(gData, "Spike Traps");
    }

    public static void GenerateDeathBall()
    {
        // This expl keeps every BulletDefinition(3) default, unlike the explosion bullets
        // elsewhere. The deathgun that fires it passes 2π ≈ 6.283 and 12 in the seventh and eighth
        // slots.
        var expl = new BulletDefinition(3);

        var deathgun = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/explode"),true,0,1500,(float)Math.PI * 2,12,1f,true,new Vector2(), new Vector2(-1000, 304),CharacterModelsContainer.GetModelIndex("images/guns/spiketrap"),new Vector2(-110,-30),0.07f,expl);
        // BulletDamage 20000 is the largest damage value in this class, 200 times the 100 used by
        // the explosion bullets.
        var bData = new BulletDefinition(3) { ShotSize = 100, GravityEffect = 1,  BouncePow = 1f, PiercesTargets = true, ContinuousDamage = true, BulletExpireTime = 2000, BulletDamage = 20000, BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/canonball"), DeathGun = deathgun};
        var gData = new GunDefinition(1500,false,SoundManager.GetSoundEffect("sfx/throw"),true,-0.6f,1500,1f,1,1f,false,new Vector2(), new Vector2(-500,0),-1,new Vector2(-110,-30),0.07f,bData);
        m_player.SetGun(gData, "Death Ball");
    }

    public static void GenerateDropMine()
    {
        var expl = new BulletDefinition(3) { BulletExpireTime = 100, BulletDamage = 100, PiercesTargets = true, PiercesLand = true, ShotSize = 500,BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/explosion")};
        // deathgun is the explosion gun fired through the mine's DeathGun. The gun actually given
        // to the player is gData.
        var deathgun = new GunDefinition(50 ,false,SoundManager.GetSoundEffect("sfx/explode"),true,0,0,0,1,1,true,new Vector2(), new Vector2(-1000,304),CharacterModelsContainer.GetModelIndex("images/guns/minigun"),new Vector2(-30,-30),0.07f,expl);
        
        // BulletExpireTime 10,000,000 is far above the 100–7000 range the other bullets here use,
        // and BouncePow is set to 0.
        var bData = new BulletDefinition(3)
        {
            GravityEffect = 1,
            BulletExpireTime = 10000000,
            ShotSize = 50,
            BouncePow = 0f,
            BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/mine"),
            DeathGun = deathgun
        };
        
        // gData is built after bData because it takes bData, which already holds the explosion
        // gun.
        var gData = new GunDefinition(800,false,SoundManager.GetSoundEffect("sfx/throw"),true,0,0,0,1,1,true,new Vector2(), new Vector2(),CharacterModelsContainer.GetModelIndex("images/guns/mine"),new Vector2(-30,-30),0.07f,bData);
        m_player.SetGun(gData,"Mines");
    }
    
    public static void GenerateLaserPistol()
    {
        var bData = new BulletDefinition(3) { BulletDamage = 20, ContinuousDamage = false, PiercesTargets = true };
        var gData = new GunDefinition(160,true,SoundManager.GetSoundEffect("sfx/handgun"),false,0,3000,0f,1,1f,false,new Vector2(),new Vector2(),CharacterModelsContainer.GetModelIndex("images/guns/revolver"),new Vector2(-70,-30),0.07f,bData);
        m_player.SetGun(gData,"Laser Pistol");
    }
    
    public static void GenerateSelfSplode()
    {
        // Fires the explosion bullet directly rather than through a DeathGun layer, so the blast
        // definition is the shot itself. The vector is (0,804) and the model index is -1.
        var expl = new BulletDefinition(3) { BulletExpireTime = 100, BulletDamage = 100, PiercesTargets = true, PiercesLand = true, ShotSize = 500,BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/explosion")};
       
        var gData = new GunDefinition(1000,false,SoundManager.GetSoundEffect("sfx/explode"),true,0,0,0,1,1,true,new Vector2(), new Vector2(0,804),-1,new Vector2(-110,-30),0.07f,expl);
        m_player.SetGun(gData,"Self-Splosion");
    }

    public static void GeneratePetrol()
    {
        // fireData must exist before bData, because bData's DeathGun is constructed inline in its
        // initializer and takes fireData as its bullet. The fire bullet pierces, deals continuous
        // damage, does not bounce and expires after 5000.
        var fireData = new BulletDefinition(3) { BulletDamage = 90, GravityEffect = 1, ContinuousDamage = true, BouncePow = 0, PiercesTargets = true, ShotSize = 30, BulletExpireTime = 5000};
        var bData = new BulletDefinition(3) { DeathGun = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,-(float)Math.PI/2,2000,0.7f,5,0.7f,true,new Vector2(),new Vector2(),CharacterModelsContainer.GetModelIndex("images/guns/minigun"),new Vector2(-110,-30),0.07f,fireData),GravityEffect = 1, BulletExpireTime = 2000, ShotSize = 60};
        var gData = new GunDefinition(600,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,-0.8f,2000,0,1,1,true,new Vector2(), new Vector2(),CharacterModelsContainer.GetModelIndex("images/guns/minigun"),new Vector2(-110,-30),0.07f,bData);
        m_player.SetGun(gData,"Petrol Bombs");
    }

    public static void GenerateHandCannon()
    {
        // The bullet pierces with damage 100 and ShotSize 70. The gun's vector (-3000,100) has the
        // largest x magnitude of any gun in this class.
        var bData = new BulletDefinition(3) { BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/canonball"), BulletDamage = 100, ShotSize = 70, ContinuousDamage = false, PiercesTargets = true};
        var gData = new GunDefinition(400, true, SoundManager.GetSoundEffect("sfx/cannon"), false, 0, 3000, 0f, 1, 1f, false, new Vector2(),
            new Vector2(-3000, 100), CharacterModelsContainer.GetModelIndex("images/guns/cannon"), new Vector2(-70, -30), 0.07f, bData);
        m_player.SetGun(gData,"Hand Cannon");
    }

    public static void GenerateFirecrackers()
    {
        // fireData's expire time of 100 matches the explosion bullets. The thrown firecracker sets
        // BulletDamage 0, and its inline DeathGun passes 0 in the sixth slot and the vector
        // (500,0).
        var fireData = new BulletDefinition(3) { BulletDamage = 30, GravityEffect = 0, ShotSize = 100, BulletExpireTime = 100, BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/explosion")};
        var bData = new BulletDefinition(3) { BulletDamage = 0, GravityEffect = 1, DeathGun = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/firecracker"),true,-0.8f,0,0.7f,5,0.7f,true,new Vector2(),new Vector2(500,0),CharacterModelsContainer.GetModelIndex("images/guns/minigun"),new Vector2(-50,-30),0.07f,fireData),BulletExpireTime = 600, BouncePow = 0.7f, ShotSize = 50, BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/firecracker")};
        var gData = new GunDefinition(600, false, SoundManager.GetSoundEffect("sfx/throw"), true, -0.8f, 2000, 0.7f, 5, 0.7f, true, new Vector2(), new Vector2(),
            CharacterModelsContainer.GetModelIndex("images/guns/firecracker"), new Vector2(-50, -30), 0.07f, bData);
        m_player.SetGun(gData,"Firecrackers");
    }

    public static void GenerateDualShotty()
    {
        // The primary and secondary guns both take this bData. The secondary's fifth argument is π
        // + 0.2 ≈ 3.342 against the primary's -0.2, and its vector is (1000,0) against (-1000,0).
        // It also passes null for the sound and -1 for the model index.
        var bData = new BulletDefinition(3) { BulletMaxDistance = 400 };
        var gData = new GunDefinition(300,true,SoundManager.GetSoundEffect("sfx/shotgun"),false,-0.2f,2000,0.7f,7,0.5f,true,new Vector2(),new Vector2(-1000,0),CharacterModelsContainer.GetModelIndex("images/guns/dualshotty"),new Vector2(-110,-30),0.07f,bData);
        m_player.SetGun(gData, "Dual Shotguns");

        var gData2 = new GunDefinition(300, true, null, false, (float)Math.PI + 0.2f, 2000, 0.7f, 7, 0.5f, true, new Vector2(), new Vector2(1000, 0), -1, new Vector2(-50, -30), 0.07f, bData);
        m_player.SetSecondaryGun(gData2);
    }

    public static void GenerateCombatShotty()
    {
        // BulletMaxDistance 700 sits between the shotgun's 400 and the spread gun's 900.
        var bData = new BulletDefinition(3) { BulletMaxDistance = 700 };
        var gData = new GunDefinition(300, true, SoundManager.GetSoundEffect("sfx/shotgun"), false, 0, 3000, 0.3f, 7, 0.5f, true, new Vector2(),new Vector2(-1500,0),CharacterModelsContainer.GetModelIndex("images/guns/combatshotty"),new Vector2(-80,-30),0.07f,bData);
        m_player.SetGun(gData, "Combat Shotgun");
    }
    
    public static void GenerateSpreadGun()
    {
        var bData = new BulletDefinition(3) { BulletMaxDistance = 900 };
        var gData = new GunDefinition(400,false,SoundManager.GetSoundEffect("sfx/shotgun"),false,0,1500,0.6f,4,1f,false,new Vector2(),new Vector2(-700,0),CharacterModelsContainer.GetModelIndex("images/guns/spreadgun"),new Vector2(-80,-30),0.07f,bData);
        m_player.SetGun(gData, "Spread Gun");
    }

    public static void GenerateUzi()
    {
        var bData = new BulletDefinition(3);
        // BurstBulletDelays 100 and NumBurstBullets 6 are set through an initializer on the
        // GunDefinition itself. Only the two Uzi methods do this.
        var gData = new GunDefinition(1000,false,SoundManager.GetSoundEffect("sfx/uzi"),false,0,2000,0.2f,1,1,true,new Vector2(),new Vector2(-200,0),CharacterModelsContainer.GetModelIndex("images/guns/uzi"),new Vector2(-80,-30),0.07f,bData){BurstBulletDelays = 100,NumBurstBullets = 6};
        m_player.SetGun(gData,"Uzi");
    }
    
    public static void GenerateDualUzi()
    {
        var bData = new BulletDefinition(3);
        var gData = new GunDefinition(1000,false,SoundManager.GetSoundEffect("sfx/uzi"),false,0,2000,0.2f,1,1,true,new Vector2(),new Vector2(-1000,0),CharacterModelsContainer.GetModelIndex("images/guns/dualuzis"),new Vector2(-80,-30),0.07f,bData){BurstBulletDelays = 100,NumBurstBullets = 6};
        m_player.SetGun(gData,"Dual Uzis");
        // The secondary gun keeps the same burst settings and bullet. Its fifth argument is -π
        // instead of 0 and its vector is (1000,0) instead of (-1000,0), with null in place of a
        // sound.
        var gData2 = new GunDefinition(1000,false,null,false, -(float)Math.PI,2000,0.2f,1,1,true,new Vector2(),new Vector2(1000,0),CharacterModelsContainer.GetModelIndex("images/guns/dualuzi"),new Vector2(-80,-30),0.07f,bData){BurstBulletDelays = 100,NumBurstBullets = 6};
        m_player.SetSecondaryGun(gData2);
    }

    public static void GenerateClusterBombs()
    {
        var exp = new BulletDefinition(3) { BulletDamage = 30, GravityEffect = 1 };
        // The fragment bullet exp only sets damage 30 and gravity 1. The inline DeathGun passes
        // -π/2 in the fifth slot and 5 in the eighth.
        var bData = new BulletDefinition(3) { GravityEffect = 1, DeathGun = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,-(float)Math.PI/2,2000,0.7f,5,0.7f,true,new Vector2(),new Vector2(),CharacterModelsContainer.GetModelIndex("images/guns/minigun"),new Vector2(-110,-30),0.07f,exp),BulletExpireTime = 2000, BouncePow = 0.7f, ShotSize = 50 };
        // The sixth argument of 200 is lower than the 2000 or 1500 most guns pass.
        var gData = new GunDefinition(600,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,-0.8f,200,0,1,1,true,new Vector2(),new Vector2(),CharacterModelsContainer.GetModelIndex("images/guns/minigun"),new Vector2(-110,-30),0.07f,bData);
        m_player.SetGun(gData, "Cluster Bombs");
    }
    
    public static void GenerateBombs()
    {
        // The deathgun for this bomb uses the bomb model and the machine gun sound. The bomb
        // bullet sets BouncePow to 1.
        var expl = new BulletDefinition(3) { BulletExpireTime = 100, BulletDamage = 100, PiercesTargets = true, PiercesLand = true, ShotSize = 500};
        var deathgun = new GunDefinition(50,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,0,0,0,1,1, true, new Vector2(), new Vector2(-1000, 304),CharacterModelsContainer.GetModelIndex("images/guns/bomb"),new Vector2(-110,-30),0.07f,expl);
        
        // The bomb bullet carries the explosion gun deathgun, which must therefore be built first.
        var bData = new BulletDefinition(3) { GravityEffect = 1, DeathGun = deathgun,BulletExpireTime = 2000, BouncePow = 1f, ShotSize = 50,BulletGraphicIndex = CharacterModelsContainer.GetModelIndex("images/guns/bomb") };
        var gData = new GunDefinition(600,false,SoundManager.GetSoundEffect("sfx/machinegun"),true,-0.8f,500,0,1,1,true,new Vector2(),new Vector2(),CharacterModelsContainer.GetModelIndex("images/guns/bomb"),new Vector2(-70,-30),0.07f,bData);
        m_player.SetGun(gData, "Bombs");
    }

    public static void GenerateBackFire()
    {
        var bData = new BulletDefinition(3);
        // Passes π in the fifth slot where the machine gun passes 0, and the vector (300,0) is the
        // negation of the machine gun's (-300,0).
        var gData = new GunDefinition(100, false, SoundManager.GetSoundEffect("sfx/machinegun"), true, (float)Math.PI,1500,0,1,1,true,new Vector2(),new Vector2(300,0),CharacterModelsContainer.GetModelIndex("images/guns/backfire"),new Vector2(-100,-20),0.07f,bData);
        m_player.SetGun(gData,"Back Fire");
    }
}
