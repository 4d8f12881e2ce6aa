// Stand-in for the Unity engine's Social API (leaderboards): keeps the reported scores and answers
// on a later frame, as the platform's service would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Engine.Later(() => callback(true));
            }
        }

        static readonly LocalUser user = new LocalUser();

        /// <summary>Every reported score as (leaderboard id, score), oldest first.</summary>
        public static readonly List<KeyValuePair<string, long>> reported = new List<KeyValuePair<string, long>>();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reported.Add(new KeyValuePair<string, long>(board, score));
            Engine.Later(() => callback(true));
        }

        internal static void ResetStandIn()
        {
            reported.Clear();
        }
    }
}
