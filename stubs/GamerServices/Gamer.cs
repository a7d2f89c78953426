// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices: Xbox Live sign-in, the Marketplace and
// messaging cannot be had, so nobody is signed in unless a test signs someone in (SignIn is internal, for tests only).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPrivilegeSetting
    {
        Blocked,
        Everyone,
        FriendsOnly
    }

    public abstract class Gamer
    {
        static readonly List<SignedInGamer> s_signedIn = new List<SignedInGamer>();

        public static ReadOnlyCollection<SignedInGamer> SignedInGamers { get; } = s_signedIn.AsReadOnly();

        /// <summary>
        /// For tests only: signs a gamer in.
        /// </summary>
        internal static void SignIn(SignedInGamer gamer)
        {
            s_signedIn.Add(gamer);
        }

        /// <summary>
        /// For tests only: signs everyone out.
        /// </summary>
        internal static void SignOutAll()
        {
            s_signedIn.Clear();
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
        public GamerPrivilegeSetting AllowCommunication { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(PlayerIndex playerIndex, bool isSignedInToLive)
        {
            PlayerIndex = playerIndex;
            IsSignedInToLive = isSignedInToLive;
        }

        public PlayerIndex PlayerIndex { get; }
        public bool IsSignedInToLive { get; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        /// <summary>
        /// No friends list can be had.
        /// </summary>
        public IEnumerable<Gamer> GetFriends()
        {
            return new List<Gamer>();
        }
    }
}
