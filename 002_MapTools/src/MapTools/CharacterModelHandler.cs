/*
 * Declares two enumerations. ENEMY_TYPES lists the enemy kinds and OBJECT_GROUPS lists the
 * categories of game objects, from walls and the player through bullets, pickups and zones to
 * visual cues.
 */
namespace MapTools
{
    public enum ENEMY_TYPES
    {
        ZOMBIE,
        ZOMBIE_BIG,
        ZOMBIE_FAT,
        SKELETON,
        ZOMBIE_LEAP,
        ZOMBIE_SPEED,
        ZOMBIE_PUKE,
        RUNNER,
        CENTISHOT,
        NINJA,
        SPEARMAN,
        DRAGON,
        BOMBER,
        HORSE,
        SLIME,
        SLIMEBOOM,
        LONGLEGS,
        SLIMESPITTER,
        MEATBOI,
        ARMADILLO,
        FLYBOT,
        BOMBBOT,
        TOASTERBOT,
        SKURRYBOT,
        SPIDERBOT,
        JUMPBOT,
        BIGBOT,
        SHIELDBOT,
        KNIGHT,
        /// <summary>
        /// MAX_ENEMY has no explicit value, so it equals the number of members above it and can
        /// serve as a count or array size.
        /// </summary>
        MAX_ENEMY
    };

    internal enum OBJECT_GROUPS
    {
        WALLS,
        PLAYER,
        ENEMY,
        PLAYER_BULLET,
        ENEMY_BULLET,
        PLAYER_PICKUP,
        ENEMY_PICKUP,
        PLAYER_ZONE,
        ENEMY_ZONE,
        VISUAL_CUE,
        /// <summary>
        /// MAX_GROUP likewise equals the number of groups listed before it.
        /// </summary>
        MAX_GROUP
    };
}
