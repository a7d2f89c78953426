using MapTools;
using Microsoft.Xna.Framework;
using Renderer3D;

namespace NarrativeManager
{
    /// <summary>
    /// The MAX_ members are counts and must stay last in each enum.
    /// </summary>
    public enum ActionTypes { WEAPON, LEVEL, ABILITY, POWERUP, OTHER, MAX_ACTION_TYPE };
    public enum RarityTypes { COMMON, RARE, MAX_RARITY_TYPE }
  
}
