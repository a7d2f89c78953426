/*
 * Keeps a catalogue of choices the player can be offered and draws random batches from it based on
 * a height value. The constructor binds WeaponGenerator to the player and object container. It
 * then builds a table indexed by action type and then difficulty level, and registers each weapon
 * into its cell with consecutive unique IDs starting at 0. GenerateDecisions turns the height into
 * a difficulty and rebuilds the shared pool m_availableDecisions from every cell up to that
 * difficulty. It removes each pick from that pool, so a batch has no repeats until the pool runs
 * dry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapTools;
using Microsoft.Xna.Framework;

namespace NarrativeManager
{
	/// <summary>
	/// MAX_ACTION_TYPE is a count sentinel rather than a real type: the constructor uses its
	/// integer value to size the outer dimension of m_choices, one list per member before it.
	/// </summary>
	public enum ActionTypes { WEAPON, LEVEL, ABILITY, POWERUP, OTHER, MAX_ACTION_TYPE };
	public enum RarityTypes { COMMON, RARE, MAX_RARITY_TYPE }

	public class DecisionSpace
	{
		/// <summary>
		/// Indexed as [(int)ActionType][DifficultyLevel][n]; every type gets MAX_DIFFICULTY_LEVEL
		/// difficulty slots, and a level is used directly as the slot index, so slot 0 receives
		/// nothing from the registrations here.
		/// </summary>
		List<List<List<ActionableDecision>>> m_choices;

		LevelContainer m_level;
		ObjectContainer m_ObjContainer;
		Player m_player;

		/// <summary>
		/// Working pool for GenerateDecisions; picks are removed from it, and it is cleared and
		/// refilled at the start of each call and whenever it empties mid-batch.
		/// </summary>
		List<ActionableDecision> m_availableDecisions = new List<ActionableDecision>();

		public DecisionSpace(LevelContainer level, ObjectContainer objectContainer, Player player)
		{
			m_level = level;
			m_ObjContainer = objectContainer;
			m_player = player;

			// WeaponGenerator is initialised before the table is filled, since each registered
			// decision carries one of its generator methods.
			WeaponGenerator.Init(m_player, m_ObjContainer);

			m_choices = new List<List<List<ActionableDecision>>>();

			//filling in choices
			for (int i = 0; i < (int)ActionTypes.MAX_ACTION_TYPE; ++i)
			{
				m_choices.Add(new List<List<ActionableDecision>>());
				for (int j = 0; j < ActionableDecision.MAX_DIFFICULTY_LEVEL; ++j)
				{
					m_choices[i].Add(new List<ActionableDecision>());
				}
			}
			

			// IDs are handed out in registration order, so the handgun gets 0, the same ID
			// GenerateFirstDecision uses.
			int uID = 0;

			//level 1 items
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateHandgun, ActionTypes.WEAPON, 1, RarityTypes.COMMON, "Handgun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/handgun")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateDualHandguns, ActionTypes.WEAPON, 1, RarityTypes.COMMON, "Dual Handguns",
				CharacterModelsContainer.GetModelIndex("images/guns/text/dualhandguns")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateRevolver, ActionTypes.WEAPON, 1, RarityTypes.COMMON, "Revolver",
				CharacterModelsContainer.GetModelIndex("images/guns/text/revolver")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateMachinegun, ActionTypes.WEAPON, 1, RarityTypes.COMMON, "Machine Gun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/machinegun")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateShotgun, ActionTypes.WEAPON, 1, RarityTypes.COMMON, "Shotgun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/shotgun")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateSpreadGun, ActionTypes.WEAPON, 1, RarityTypes.COMMON, "Spread Gun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/spreadgun")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateUzi, ActionTypes.WEAPON, 1, RarityTypes.COMMON, "Uzi",
				CharacterModelsContainer.GetModelIndex("images/guns/text/uzi")));

			//level 2 items

			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateDualUzi, ActionTypes.WEAPON, 2, RarityTypes.COMMON, "Dual Uzis",
				CharacterModelsContainer.GetModelIndex("images/guns/text/dualuzi")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateCombatShotty, ActionTypes.WEAPON, 2, RarityTypes.COMMON, "Combat Shotgun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/combatshotgun")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateDualShotty, ActionTypes.WEAPON, 2, RarityTypes.COMMON, "Dual Shotgun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/dualshotgun")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateFirecrackers, ActionTypes.WEAPON, 2, RarityTypes.COMMON, "Firecrackers",
				CharacterModelsContainer.GetModelIndex("images/guns/text/firecrackers")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateRocketLauncher, ActionTypes.WEAPON, 2, RarityTypes.COMMON, "Rocket Launcher",
				CharacterModelsContainer.GetModelIndex("images/guns/text/rocketlauncher")));

			//level 3 items
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateFlameThrower, ActionTypes.WEAPON, 3, RarityTypes.COMMON, "Flamethrower",
				CharacterModelsContainer.GetModelIndex("images/guns/text/flamethrower")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateGrenadeLauncher, ActionTypes.WEAPON, 3, RarityTypes.COMMON, "Grenade Launcher",
				CharacterModelsContainer.GetModelIndex("images/guns/text/grenadelauncher")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateDropMine, ActionTypes.WEAPON, 3, RarityTypes.COMMON, "Mines",
				CharacterModelsContainer.GetModelIndex("images/guns/text/mines")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateMinigun, ActionTypes.WEAPON, 3, RarityTypes.COMMON, "Minigun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/minigun")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateHandCannon, ActionTypes.WEAPON, 3, RarityTypes.COMMON, "Hand Cannon",
				CharacterModelsContainer.GetModelIndex("images/guns/text/handcannon")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateBubblegun, ActionTypes.WEAPON, 3, RarityTypes.COMMON, "Bubble Gun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/bubblegun")));

			//level 4 items
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateButtGun, ActionTypes.WEAPON, 4, RarityTypes.COMMON, "Butt Gun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/buttgun")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateSelfSplode, ActionTypes.WEAPON, 4, RarityTypes.COMMON, "Self-Splosion",
				CharacterModelsContainer.GetModelIndex("images/guns/text/selfsplosion")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateFountain, ActionTypes.WEAPON, 4, RarityTypes.COMMON, "Fountain Gun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/fountaingun")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateSpikeTraps, ActionTypes.WEAPON, 4, RarityTypes.COMMON, "Spike Traps",
				CharacterModelsContainer.GetModelIndex("images/guns/text/spiketraps")));
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateDeathBall, ActionTypes.WEAPON, 4, RarityTypes.COMMON, "Death Ball",
				CharacterModelsContainer.GetModelIndex("images/guns/text/deathball")));
			//level 5 items
			AddChoice(new ActionableDecision(uID++, WeaponGenerator.GenerateRocketMachine, ActionTypes.WEAPON, 5, RarityTypes.COMMON, "Rocket Machinegun",
				CharacterModelsContainer.GetModelIndex("images/guns/text/rocketmachinegun")));
		}

		/// <summary>
		/// Returns a fresh handgun decision rather than the registered instance, but with the same
		/// ID 0, so ID-based comparisons treat the two alike.
		/// </summary>
		public ActionableDecision GenerateFirstDecision()
		{

			return new ActionableDecision(0, WeaponGenerator.GenerateHandgun, ActionTypes.WEAPON, 1, RarityTypes.COMMON, "Handgun",
				MapTools.CharacterModelsContainer.GetModelIndex("images/guns/text/handgun"));
		}

		public List<ActionableDecision> GenerateDecisions(int numDecisions, float height)
		{
			// Each 130 units of height adds one difficulty level, truncated: height 0 or 129 gives
			// 1, and 300 gives 1 + 2 = 3.
			int difficulty = 1 + (int)(height / 130.0f);

			// Rebuilding at the start keeps leftovers from a previous call at another height out
			// of this batch.
			FillAvailableDecisions(difficulty);

			List<ActionableDecision> retChoices = new List<ActionableDecision>();

			for (int i = 0; i < numDecisions; ++i)
			{
				// When a batch asks for more decisions than the pool holds, the pool is rebuilt,
				// so later picks in the same batch can repeat earlier ones.
				if(m_availableDecisions.Count == 0)
				{
					FillAvailableDecisions(difficulty);
				}
				int choiceIndex = RandomGen.GetRandInt(0, m_availableDecisions.Count);
				retChoices.Add(m_availableDecisions[choiceIndex]);
				// Removing the pick stops the same decision from being offered twice before the
				// pool is refilled.
				m_availableDecisions.RemoveAt(choiceIndex);
				
			}

			return retChoices;
		}

		/// <summary>
		/// Files a decision under its type and difficulty; a DifficultyLevel at or above
		/// MAX_DIFFICULTY_LEVEL would index past the allocated slots and throw.
		/// </summary>
		void AddChoice(ActionableDecision decision)
		{
			m_choices[(int)decision.ActionType][decision.DifficultyLevel].Add(decision);
		}

		void FillAvailableDecisions(int difficulty)
		{
			// Clearing first means the pool reflects only the difficulty passed in this time.
			m_availableDecisions.Clear();

			for (int i = 0; i < m_choices.Count; ++i)
			{
				// Scans slots 0 through difficulty inclusive, capped at the slot count; for
				// difficulty 3 that takes levels 1, 2 and 3 from the registrations shown.
				for (int j = 0; j < Math.Min(difficulty + 1, m_choices[i].Count); ++j) //+1 because there's some extra diversity at high difficulties
				{
					for (int k = 0; k < m_choices[i][j].Count; ++k)
					{
						// The decision whose ID equals what ActionableDecision.GetLastUniqueOfType
						// returns for its type is left out of the pool.
						if (m_choices[i][j][k].UniqueID != ActionableDecision.GetLastUniqueOfType(m_choices[i][j][k].ActionType))
						{
							m_availableDecisions.Add(m_choices[i][j][k]);
						}
					}
				}
			}

		}


	}
}
