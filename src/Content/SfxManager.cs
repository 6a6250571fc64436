/*
 * Loads a fixed set of short sound effects once and plays them as separate instances so several
 * can overlap. Each PlaySound call first prunes instances that have stopped, then refuses to start
 * a new one when the effect is not loaded or fifteen are still live; the boolean result reports
 * whether a sound started. PlayVoteSound picks a distinct effect for each controller slot. Loading
 * and playing both hold a lock on the effect table, so calls from different threads run one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace QuizQuest.Content
{
    public static class SfxManager
    {
        #region Members and properties

        /// <summary>
        /// Also the live list's initial capacity, which PlaySound uses as the limit on simultaneous
        /// instances.
        /// </summary>
        private const int MaxEffects = 15;

        // Sound effect members.
        private static List<SoundEffectInstance> liveSoundEffects = new List<SoundEffectInstance>(MaxEffects);
        private static bool loaded = false;
        /// <summary>
        /// Table of loaded effects; doubles as the lock object for loading and playing.
        /// </summary>
        private static Dictionary<Sfx, SoundEffect> loadedSfx = new Dictionary<Sfx, SoundEffect>();
        private static float sfxVolume = 0.5f;

        #endregion

        #region Public methods

        public static int LoadSfx(Microsoft.Xna.Framework.Game game)
        {
            lock (loadedSfx)
            {
                // Repeat calls return the current count without adding the same keys a second
                // time.
                if (loaded)
                {
                    return loadedSfx.Count();
                }

                loadedSfx.Add(Sfx.Back, game.Content.Load<SoundEffect>("Sfx\\Back"));
                loadedSfx.Add(Sfx.Select, game.Content.Load<SoundEffect>("Sfx\\Select"));
                loadedSfx.Add(Sfx.SelectFail, game.Content.Load<SoundEffect>("Sfx\\SelectFail"));
                loadedSfx.Add(Sfx.Vote1, game.Content.Load<SoundEffect>("Sfx\\Vote1"));
                loadedSfx.Add(Sfx.Vote2, game.Content.Load<SoundEffect>("Sfx\\Vote2"));
                loadedSfx.Add(Sfx.Vote3, game.Content.Load<SoundEffect>("Sfx\\Vote3"));
                loadedSfx.Add(Sfx.Vote4, game.Content.Load<SoundEffect>("Sfx\\Vote4"));

                loaded = true;
                return loadedSfx.Count();
            }
        }

        /// <summary>
        /// Level used by the single-argument PlaySound and by PlayVoteSound; values are clamped
        /// into 0..1.
        /// </summary>
        public static float Volume
        {
            get
            {
                return sfxVolume;
            }
            set
            {
                sfxVolume = MathHelper.Clamp(value, 0, 1);
            }
        }

        public static bool PlaySound(Sfx sfx)
        {
            return PlaySound(sfx, sfxVolume);
        }

        public static bool PlayVoteSound(PlayerIndex index)
        {
            // Starts as the failure sound so that any index outside One to Four still plays
            // something.
            var sfx = Sfx.SelectFail;
            switch (index)
            {
                case PlayerIndex.One:
                    sfx = Sfx.Vote1;
                    break;
                case PlayerIndex.Two:
                    sfx = Sfx.Vote2;
                    break;
                case PlayerIndex.Three:
                    sfx = Sfx.Vote3;
                    break;
                case PlayerIndex.Four:
                    sfx = Sfx.Vote4;
                    break;
            }

            return PlaySound(sfx, sfxVolume);
        }

        public static bool PlaySound(Sfx sfx, float volume)
        {
            lock (loadedSfx)
            {
                volume = MathHelper.Clamp(volume, 0, 1);

                // Pruning runs before the checks, so finished sounds free their slots even when
                // this call then fails.
                RefreshList();

                if (!loadedSfx.ContainsKey(sfx))
                {
                    // SFX N/A.
                    return false;
                }

                // The guard keeps Count at or below 15, so the capacity set in the field
                // initialiser never grows and stays the limit. Example: with 15 live instances of
                // which 3 have stopped, RefreshList leaves 12 and the new sound plays.
                if (liveSoundEffects.Count >= liveSoundEffects.Capacity)
                {
                    // Max sounds played.
                    return false;
                }

                SoundEffect effect = loadedSfx[sfx];
                // Each call gets its own instance, kept in the list so it can be disposed once it
                // stops.
                var instance = effect.CreateInstance();
                instance.Volume = volume;
                instance.Play();

                liveSoundEffects.Add(instance);

                return true;
            }
        }

        #endregion

        #region Private methods

        private static void RefreshList()
        {
            for (var i = 0; i < liveSoundEffects.Count(); i++)
            {
                // Stopped instances are disposed and removed; i is decremented because RemoveAt
                // shifts the next item into slot i, which would otherwise be skipped.
                if (liveSoundEffects[i].State == SoundState.Stopped)
                {
                    liveSoundEffects[i].Dispose();
                    liveSoundEffects.RemoveAt(i);
                    i--;
                }
            }
        }

        #endregion
    }
}
