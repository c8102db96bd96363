/*
 * Plain serializable record of player activity counters and averages (sessions, skips, purchases,
 * ads, games per mode, casino play) with no logic; every field starts at zero.
 */
using System;

namespace Serializer
{
    [Serializable]
    public class PlayerProfile
    {
        public int sessionCount;
        public int missionWaitTimeSkipCount;
        public int missionSkipCount;
        public int iapPurchaseCount;
        public int saleIapPurchaseCount;
        public int everyplayWatchCount;
        public int adsWatched;
        public int classicGamesPlayed;
        public int missionGamesPlayed;
        public int kothGamesPlayed;
        public int twoPlayerGamesPlayed;
        public int gamesPlayedInRandomMode;
        public int gamesPlayedInSelectMode;
        public int casinoPlayed;
        public int moneySpentInCasino;
        public float iapMoneySpent;
        public float averageSessionLength;
        public float averagePlayingTimeLength;
    }
}
