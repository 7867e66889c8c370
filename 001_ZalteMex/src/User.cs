/*
 * Models a player account: identity, role and ban fields, XP and coin and gem balances, two string
 * dictionaries, friend lists, matches, leaderboards and transactions. The constructor creates only
 * Values, so the other collections start null until CheckNulls fills them; call CheckNulls before
 * using FriendRequests, FriendsList, Leaderboards or Transactions, for example after loading an
 * object that lacked them.
 */
using System;
using System.Collections.Generic;

namespace ZalteMex
{
    public class User
    {
        public User()
        {
            Values = new Dictionary<string, string>();
        }

        public string Id { get; set; }

        public string Role { get; set; }

        public string Key { get; set; }

        public string KS { get; set; }

        public bool IsBan { get; set; }

        public string Name { get; set; }
        public string AppBundle { get; set; }

        public DateTime RegisterDate { get; set; }

        public int Xp { get; set; }

        public int Coin { get; set; }
        public int Gem { get; set; }

        public Dictionary<string, string> Datas { get; set; }
        public Dictionary<string, string> Values { get; set; }

        public List<string> FriendsList { get; set; }
        public List<string> FriendRequests { get; set; }

        public List<Match> Matches { get; set; }
        public ICollection<Leaderboard> Leaderboards { get; set; }
        public ICollection<Transaction> Transactions { get; set; }

        public string PhoneNumber { get; set; }

        public string DeviceId { get; set; }

        public bool IsPhoenix { get; set; }

        /// <summary>
        /// Swaps each null collection among FriendRequests, FriendsList, Leaderboards, Transactions
        /// and Values for an empty one and leaves non-null ones untouched; Datas and Matches are
        /// not checked. It writes both friend lists to the console first and, when it creates one,
        /// its count of zero.
        /// </summary>
        public void CheckNulls()
        {
            Console.WriteLine("FriendRequests: " + FriendRequests?.ToString());
            if (FriendRequests == null)
            {
                FriendRequests = new List<string>();
                Console.WriteLine("FriendRequests: " + FriendRequests.Count.ToString());
            }
            Console.WriteLine("FriendsList: " + FriendsList?.ToString());
            if (FriendsList == null)
            {
                FriendsList = new List<string>();
                Console.WriteLine("FriendsList: " + FriendsList.Count.ToString());
            }
            if (Leaderboards == null)
            {
                Leaderboards = new List<Leaderboard>();
            }
            if (Transactions == null)
            {
                Transactions = new List<Transaction>();
            }
            // Values is set in the constructor, but its public setter lets a caller or
            // deserializer assign null, so it is checked here too.
            if (Values == null)
            {
                Values = new Dictionary<string, string>();
            }
        }

    }
}
