/*
 * A choice offered to the player. It holds an id, a callback, a type, a difficulty and a rarity,
 * counts how often it was shown and grabbed, and keeps per-round shown and used flags that
 * ResetUsed clears. Static fields, shared by every instance, remember the id of the most recent
 * weapon grabbed and the most recent ability gained.
 */
namespace NarrativeManager
{
    public class ActionableDecision
    {
        public const int MAX_DIFFICULTY_LEVEL = 10;
        public delegate void ReceievedAction();

        public int UniqueID;
        
        private ReceievedAction MyAction;
        public ActionTypes ActionType;

        public int NumTimesSpawned;
        public int NumTimesShown;

        public int DifficultyLevel;
        private RarityTypes RarityType;
        private bool ShownThisRound;
        private bool UsedThisRound;
        /// <summary>
        /// Both static ids start at -1, which GetLastUniqueOfType also returns for any type other
        /// than weapon and ability.
        /// </summary>
        private static int LastWeaponGrabbed=-1;
        private static int LastAbilityGained = -1;

        public string Name;

        public int DrawIndex;
        public int TalkIndex;

        public ActionableDecision(int uniqueID, ReceievedAction myAction, ActionTypes thistype, 
            int difficulty, RarityTypes rarity, string name, int drawIndex, int talkIndex = -1)
        {
            this.TalkIndex = talkIndex;
            this.DrawIndex = drawIndex;
            this.UniqueID = uniqueID;
            this.Name = name;
            this.RarityType = rarity;
            this.DifficultyLevel = difficulty;
            this.ActionType = thistype;
            this.MyAction = myAction;

            this.NumTimesShown = 0;
            this.NumTimesSpawned = 0;
            this.ShownThisRound = false;
            this.UsedThisRound = false;

        }

        public static int GetLastUniqueOfType(ActionTypes type)
        {
            if (type == ActionTypes.ABILITY)
            {
                return LastAbilityGained;
            }
            else if (type == ActionTypes.WEAPON)
            {
                return LastWeaponGrabbed;
            }

            return -1;
        }

        /// <summary>
        /// Clears only the per-round flags; the lifetime counters keep their totals.
        /// </summary>
        public void ResetUsed()
        {
            this.ShownThisRound = false;
            this.UsedThisRound = false;
        }

        public void Grab()
        {
            this.UsedThisRound = true;
            this.NumTimesSpawned++;
            // The last-grabbed id is recorded before MyAction runs, so the callback already sees
            // this choice through GetLastUniqueOfType.
            if (this.ActionType == ActionTypes.WEAPON)
            {
                LastWeaponGrabbed = UniqueID;
            }
            else if (this.ActionType == ActionTypes.ABILITY)
            {
                LastAbilityGained = this.UniqueID;
            }
            MyAction();
            
        }

        public void ShowChoice()
        {
            this.ShownThisRound = true;
            this.NumTimesShown++;
        }

    }
}
