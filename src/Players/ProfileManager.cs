/*
 * Keeps a process-wide table of player profiles keyed by controller index, in step with the
 * platform's gamer sign-in and sign-out events. Construction attaches this instance to those
 * events, detaching the previous instance, and adds profiles for gamers already signed in. Each
 * new profile has its full details and gamer picture fetched on a separate thread. That thread
 * writes back under the shared lock only if the index is still present. Other code reads profiles
 * through the static Profile lookup and can listen for log-in, log-out and main-player log-out
 * events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace QuizQuest.Players
{
    public class ProfileManager : GameComponent
    {
        /// <summary>
        /// The table is static, so it outlives any single ProfileManager. Lookups and changes on it
        /// happen under profilesLock.
        /// </summary>
        private static Dictionary<PlayerIndex, Profile> profilesByIndex;
        private static object profilesLock = new object();
        public event Action OnMainPlayerLogOut;
        public event Action<PlayerIndex> OnPlayerLogOut;
        public event Action<PlayerIndex> OnPlayerLogIn;
        /// <summary>
        /// This is the instance currently attached to the static SignedIn and SignedOut events, and
        /// the constructor replaces it.
        /// </summary>
        private static ProfileManager subscribed;
		
        /// <summary>
        /// It is set from outside. Only the sign-out handler reads it, to decide whether
        /// OnMainPlayerLogOut fires.
        /// </summary>
        public PlayerIndex? MainPlayerIndex = null;

        public ProfileManager(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            // Only the newest ProfileManager follows the static sign-in events, so the one a reload
            // replaces no longer acts for its old main player.
            if (subscribed != null)
            {
                SignedInGamer.SignedIn -= subscribed.SignedInGamer_SignedIn;
                SignedInGamer.SignedOut -= subscribed.SignedInGamer_SignedOut;
            }
            SignedInGamer.SignedIn += SignedInGamer_SignedIn;
            SignedInGamer.SignedOut += SignedInGamer_SignedOut;
            subscribed = this;

            if (profilesByIndex == null)
            {
                profilesByIndex = new Dictionary<PlayerIndex, Profile>();
            }

            lock (profilesLock)
            {
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    // A gamer already in the table keeps the existing profile, so a newer manager
                    // neither refetches nor re-announces that gamer.
                    if (!profilesByIndex.ContainsKey(gamer.PlayerIndex))
                    {
                        profilesByIndex.Add(gamer.PlayerIndex, new Profile(gamer, gamer.PlayerIndex));
                        Thread thread = new Thread(new ThreadStart(() => RetrieveProfileDetails(gamer)));
                        thread.Start();

                        if (OnPlayerLogIn != null)
                        {
                            OnPlayerLogIn(gamer.PlayerIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an index with no profile, so callers must check. The table is created
        /// here if needed, so a lookup works before any manager exists.
        /// </summary>
        public static Profile Profile(PlayerIndex playerIndex)
        {
            if (profilesByIndex == null)
            {
                profilesByIndex = new Dictionary<PlayerIndex, Profile>();
            }

            lock (profilesLock)
            {
                if (profilesByIndex.ContainsKey(playerIndex))
                {
                    return profilesByIndex[playerIndex];
                }
                else
                {
                    return null;
                }
            }
        }

        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            var playerIndex = e.Gamer.PlayerIndex;
            var gamer = e.Gamer;

            lock (profilesLock)
            {
                if (profilesByIndex == null)
                {
                    profilesByIndex = new Dictionary<PlayerIndex, Profile>();
                }

                // A sign-in on an index already present replaces the old profile, which drops any
                // details fetched for it.
                if (profilesByIndex.ContainsKey(playerIndex))
                {
                    profilesByIndex.Remove(playerIndex);
                }
                profilesByIndex.Add(playerIndex, new Profile(gamer, playerIndex));
            }

            // The fetch starts after the lock is released. The thread takes profilesLock itself
            // when it stores its results.
            Thread thread = new Thread(new ThreadStart(() => RetrieveProfileDetails(gamer)));
            thread.Start();

            if (OnPlayerLogIn != null)
            {
                OnPlayerLogIn(gamer.PlayerIndex);
            }
        }

        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            lock (profilesLock)
            {
                if (profilesByIndex.ContainsKey(e.Gamer.PlayerIndex))
                {
                    profilesByIndex.Remove(e.Gamer.PlayerIndex);
                }
            }

            if (OnPlayerLogOut != null)
            {
                OnPlayerLogOut(e.Gamer.PlayerIndex);
            }

            // This fires only when a main player is set and the signed-out index matches it.
            // OnPlayerLogOut has already fired for the same index.
            if (OnMainPlayerLogOut != null && MainPlayerIndex.HasValue && e.Gamer.PlayerIndex.Equals(MainPlayerIndex))
            {
                OnMainPlayerLogOut();
            }
        }

        /// <summary>
        /// The profile and picture fetches run on a background thread and outside the lock. Only
        /// the final write-back takes profilesLock.
        /// </summary>
        private void RetrieveProfileDetails(SignedInGamer gamer)
        {
            GamerProfile profile;
            Texture2D avatar;
            try
            {
                profile = gamer.GetProfile();

                using var avatarImage = profile.GetGamerPicture();
                // The texture is built on the game's graphics device from the picture stream. The
                // stream is disposed when the try block ends.
                avatar = Texture2D.FromStream(Game.GraphicsDevice, avatarImage);
            }
            catch (Exception)
            {
                // A failed fetch leaves the profile without details: its name and default sprite.
                return;
            }

            // The player may have signed out while the fetch ran. In that case the details are
            // dropped, so no entry reappears after sign-out.
            lock (profilesLock)
            {
                if (profilesByIndex.ContainsKey(gamer.PlayerIndex))
                {
                    profilesByIndex[gamer.PlayerIndex].AddProfileDetails(profile, avatar);
                }
            }
        }
    }
}
