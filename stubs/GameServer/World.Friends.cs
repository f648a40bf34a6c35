// Stands in for the game's server: each player's friends, today's stamina asks and gifts between friends, invitations
// (whose code a player entered, the boxes taken for the friends he invited), gift codes used and shares.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        public class InviteSeed
        {
            public string from { get; set; }
            public string to { get; set; }
            // [level id, stars] the invited friend has won.
            public List<List<int>> stars { get; set; } = new List<List<int>>();
        }

        // Pairs of login ids who are friends.
        public List<List<string>> friends { get; set; } = new List<List<string>>();
        public List<InviteSeed> invites { get; set; } = new List<InviteSeed>();
        // Invite box n (1..): the stars the invited friend needs, and its rewards [reward type, id, amount].
        public List<int> inviteBoxStars { get; set; } = new List<int>();
        public List<List<List<int>>> inviteBoxRewards { get; set; } = new List<List<List<int>>>();
        // What entering a friend's invite code gives.
        public List<List<int>> inviteRepay { get; set; } = new List<List<int>>();
        public Dictionary<string, List<List<int>>> giftCodes { get; set; } = new Dictionary<string, List<List<int>>>();
        public List<List<int>> shareFirst { get; set; } = new List<List<int>>();
        public List<List<int>> shareDaily { get; set; } = new List<List<int>>();
    }

    public partial class Player
    {
        // Friends' player ids, oldest first.
        public List<string> Friends = new List<string>();
        // Today's stamina: friends I asked, friends I gave to.
        public DateTime FriendVitDay = DateTime.MinValue;
        public HashSet<string> AskedToday = new HashSet<string>();
        public HashSet<string> GivenToday = new HashSet<string>();
        // The player whose invite code I entered; the invite boxes I took ("friend id:box").
        public string InvitedBy;
        public HashSet<string> InviteBoxesTaken = new HashSet<string>();
        public HashSet<string> GiftCodesUsed = new HashSet<string>();
        public bool Shared;
        public DateTime ShareDay = DateTime.MinValue;
    }

    public partial class World
    {
        public void MakeFriends(Player a, Player b)
        {
            if (!a.Friends.Contains(b.PlayerId)) a.Friends.Add(b.PlayerId);
            if (!b.Friends.Contains(a.PlayerId)) b.Friends.Add(a.PlayerId);
        }

        public void Unfriend(Player a, Player b)
        {
            a.Friends.Remove(b.PlayerId);
            b.Friends.Remove(a.PlayerId);
        }

        // Today's ask and give marks, cleared on a new day.
        public Player VitToday(Player p)
        {
            if (p.FriendVitDay != DateTime.UtcNow.Date)
            {
                p.FriendVitDay = DateTime.UtcNow.Date;
                p.AskedToday.Clear();
                p.GivenToday.Clear();
            }
            return p;
        }

        public Player FindByShortId(string shortId)
        {
            foreach (Player p in PlayersById.Values)
                if (p.ShortId == shortId)
                    return p;
            return null;
        }

        public int Stars(Player p)
        {
            int n = 0;
            foreach (LevelState l in p.Levels.Values)
                n += l.Star;
            return n;
        }

        // Rewards [BpRewardType, id, amount] reach the player: stamina, items or currencies (asset codes).
        public void Give(Player p, List<List<int>> rewards)
        {
            foreach (List<int> rw in rewards)
            {
                if (rw[0] == Commands.RWD_ACTION_POINT)
                {
                    AddStamina(p, rw[2]);
                    continue;
                }
                Dictionary<int, int> bag = rw[0] == Commands.RWD_ITEM ? p.Items : p.Assets;
                int have;
                bag.TryGetValue(rw[1], out have);
                bag[rw[1]] = have + rw[2];
            }
        }
    }
}
