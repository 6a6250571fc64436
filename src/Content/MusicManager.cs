/*
 * Keeps one shared set of background songs and plays one at a time through the XNA MediaPlayer,
 * looping it. LoadMusic must run first: until it has filled the table, Enabled is false and every
 * Play call returns without sound. Play is keyed by Track and remembers the last track it started,
 * so asking for that track again only adjusts the volume instead of restarting it. Loading and
 * playing both lock the song table, so calls from separate threads run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace QuizQuest.Content
{
    public static class MusicManager
    {
        #region Members and properties

        private static bool loaded = false;
        /// <summary>
        /// Filled once by LoadMusic and also used as the lock object for loading and playing.
        /// </summary>
        private static Dictionary<Track, Song> loadedMusic = new Dictionary<Track, Song>();
        private static float volume = 0.5f;

        /// <summary>
        /// Track.None means this class has not started any track yet; Enabled depends on it.
        /// </summary>
        private static Track currentTrack = Track.None;

        #endregion

        #region Public methods
        public const Track MenuTrack = Track.HollowBreath;

        public static int LoadMusic(Microsoft.Xna.Framework.Game game)
        {
            // A second call returns the existing count instead of adding the same keys again,
            // which Dictionary.Add would reject.
            lock (loadedMusic)
            {
                if (loaded)
                {
                    return loadedMusic.Count();
                }

                loadedMusic.Add(Track.BloodAndIron, game.Content.Load<Song>("Music\\BloodAndIron"));
                loadedMusic.Add(Track.BossRide, game.Content.Load<Song>("Music\\BossRide"));
                loadedMusic.Add(Track.Bronzed, game.Content.Load<Song>("Music\\Bronzed"));
                loadedMusic.Add(Track.Darko, game.Content.Load<Song>("Music\\Darko(Boss)"));
                loadedMusic.Add(Track.DarkRevile, game.Content.Load<Song>("Music\\DarkRevile"));
                loadedMusic.Add(Track.HollowBreath, game.Content.Load<Song>("Music\\HollowBreath"));
                loadedMusic.Add(Track.JoinTheClub, game.Content.Load<Song>("Music\\JoinTheClub"));
                loadedMusic.Add(Track.SummerDays, game.Content.Load<Song>("Music\\SummerDays"));

                loaded = true;
                return loadedMusic.Count();
            }
        }

        /// <summary>
        /// Default level for Play(Track) and PlayMenuTrack; a value such as 1.4 is stored as 1.
        /// </summary>
        public static float Volume
        {
            get
            {
                return volume;
            }
            set
            {
                volume = MathHelper.Clamp(value, 0, 1);
            }
        }

        public static bool Enabled
        {
            get
            {
                // True only after loading, and then only if the player is stopped or this class
                // has already started a track; while it has started none and MediaPlayer is
                // playing or paused, playback is left alone.
                return ((MediaPlayer.State == MediaState.Stopped) || currentTrack != Track.None) && loaded;
            }
        }

        public static void PlayMenuTrack()
        {
            Play(MenuTrack, volume);
        }

        public static void Play(Track song)
        {
            Play(song, volume);
        }

        /// <summary>
        /// The volume parameter hides the static field, so the clamp below changes only this call's
        /// level, not the stored Volume.
        /// </summary>
        public static void Play(Track song, float volume)
        {
            lock (loadedMusic)
            {
                volume = MathHelper.Clamp(volume, 0, 1);

                if (!loadedMusic.ContainsKey(song))
                {
                    // Can't find song.
                    return;
                }
                
                if (!Enabled)
                {
                    // Music is either disabled or not loaded.
                    return;
                }

                // Set before the same-track check, so requesting the current track again still
                // applies the new level.
                MediaPlayer.Volume = volume;

                if (currentTrack == song)
                {
                    // Correct track is already playing.
                    return;
                }

                // Stops whatever is playing before switching, and the new song loops until another
                // track is requested.
                MediaPlayer.Stop();
                MediaPlayer.Play(loadedMusic[song]);
                MediaPlayer.IsRepeating = true;

                currentTrack = song;
            }
        }

        #endregion
    }
}
