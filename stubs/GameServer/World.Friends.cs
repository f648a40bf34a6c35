// Stands in for the game's server: each player's friends.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Player
    {
        // Friends' player ids, oldest first.
        public List<string> Friends = new List<string>();
    }

    public partial class World
    {
        public void MakeFriends(Player a, Player b)
        {
            if (!a.Friends.Contains(b.PlayerId)) a.Friends.Add(b.PlayerId);
            if (!b.Friends.Contains(a.PlayerId)) b.Friends.Add(a.PlayerId);
        }
    }
}
