// Stand-in for the missing Paris engine: AudioManager (volumes, sound effects by id, looping music by name; silent when a file is missing).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Utilities;

namespace Paris.Engine.Audio
{
    public class AudioManager : IDisposable
    {
        private const string SOUND_PATH = "Content/Sound/{0}.wav";
        private const string MUSIC_PATH = "Content/Music/{0}.wav";

        public static AudioManager Singleton { get; } = new AudioManager();

        public float MusicVolume { get; set; } = 1.0f;
        public float SoundVolume { get; set; } = 1.0f;
        public bool NoSound { get; set; }

        /// <summary>Name of the music asked for last (kept even when it has no file).</summary>
        public string CurrentSongName { get; private set; }

        private Dictionary<int, SoundEffect> mSounds = new Dictionary<int, SoundEffect>();
        private SoundEffect mMusic;
        private SoundEffectInstance mMusicInstance;

        /// <summary>Plays sound <id> (Content/Sound/<id>.wav); a sound with no file is silent.</summary>
        public void PlaySound(int i_iSoundId)
        {
            if (NoSound)
            {
                return;
            }
            SoundEffect sound;
            if (!mSounds.TryGetValue(i_iSoundId, out sound))
            {
                sound = Load(string.Format(SOUND_PATH, i_iSoundId));
                mSounds[i_iSoundId] = sound;
            }
            sound?.Play(SoundVolume, 0.0f, 0.0f);
        }

        /// <summary>Plays the music Content/Music/<name>.wav; with no file the music is silent.</summary>
        public void PlayMusic(string i_name, bool i_bLoop)
        {
            StopMusic(true);
            CurrentSongName = i_name;
            if (NoSound)
            {
                return;
            }
            mMusic = Load(string.Format(MUSIC_PATH, i_name));
            if (mMusic != null)
            {
                mMusicInstance = mMusic.CreateInstance();
                mMusicInstance.IsLooped = i_bLoop;
                mMusicInstance.Volume = MusicVolume;
                mMusicInstance.Play();
            }
        }

        public void StopMusic(bool i_bImmediate)
        {
            CurrentSongName = null;
            if (mMusicInstance != null)
            {
                mMusicInstance.Stop(i_bImmediate);
                mMusicInstance.Dispose();
                mMusicInstance = null;
            }
            mMusic?.Dispose();
            mMusic = null;
        }

        /// <summary>Applies the music volume; the music pauses while the game is not active.</summary>
        public void Tick(float i_fDeltaTime, bool i_bActive)
        {
            if (mMusicInstance == null)
            {
                return;
            }
            mMusicInstance.Volume = MusicVolume;
            if (!i_bActive && mMusicInstance.State == SoundState.Playing)
            {
                mMusicInstance.Pause();
            }
            else if (i_bActive && mMusicInstance.State == SoundState.Paused)
            {
                mMusicInstance.Resume();
            }
        }

        public void Dispose()
        {
            StopMusic(true);
            foreach (SoundEffect sound in mSounds.Values)
            {
                sound?.Dispose();
            }
            mSounds.Clear();
        }

        private static SoundEffect Load(string i_path)
        {
            string path = Path.Combine(AppContext.BaseDirectory, i_path);
            if (!File.Exists(path))
            {
                return null;
            }
            Logger.Debug("Loading sound {0}", path);
            return SoundEffect.FromFile(path);
        }
    }
}
