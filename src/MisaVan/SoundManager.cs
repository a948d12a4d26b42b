/*
 * Plays background music and sound effects through Unity AudioSources, honouring "music off" and
 * "sfx off" flags read from PlayerPrefs when the object wakes. PlaySong fades the music source to
 * silence over one second, then swaps in the new clip, restarts the waves clip on a second source
 * and fades the music back up to 0.2. PlaySfx plays each effect on the first idle source in a
 * pool, and adds a new AudioSource to this GameObject when every pooled source is busy. Pause,
 * continue and stop act on the music, waves and pooled sources together.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace MisaVan
{
    public class SoundManager : Singleton<SoundManager>
    {
        /// <summary>
        /// Carries the song and is the only source that PlaySong fades; BGAudioSourceWaves plays
        /// SoundWaves at whatever volume it already has.
        /// </summary>
        public AudioSource BGAudioSource;
        public AudioSource BGAudioSourceWaves;

        [Header("Songs")]
        public AudioClip SongHomeScreen;
        public AudioClip SongGamePlay;
        public AudioClip SoundWaves;

        [Header("Background sfx")]
        public AudioClip SfxCombox3;
        public AudioClip SfxHighScore;
        public AudioClip SfxTouchButton;
        public AudioClip SfxStartGame;
        public AudioClip SfxItem1Win;
        public AudioClip SfxCombox2;

        public AudioClip SfxBooster1_ChangeDirection;
        public AudioClip SfxBooster2_SwitchItems;
        public AudioClip SfxBooster3_DestroyItems;
        public AudioClip SfxBooster4_Rainbow;

        public AudioClip SfxEndGame;
        public AudioClip SfxCreate1Rainbow;
        public AudioClip SfxScoring;
        public AudioClip SfxMisplacedChecker;
        public AudioClip SfxPutBlockOnBoard;
        public AudioClip SfxInitBlockAppear;
        public AudioClip SfxWindBlow;
        public AudioClip SfxPutItem;
        public AudioClip SfxCheckerLanding;
        public AudioClip SfxBonusScoreBooster;
        public AudioClip SfxIAPSuccess;
        public AudioClip SfxFullBoard;
        public AudioClip SfxUnlockBooster;

        /// <summary>
        /// Pool of effect sources, reused in list order and grown by PlaySfx when all are busy.
        /// </summary>
        public List<AudioSource> SfxAudioSource = new List<AudioSource>();

        public override void Awake()
        {
            base.Awake();
            InitSound();
        }

        private void InitSound()
        {
            // A missing key reads as 0, so music and effects start switched on until a setting
            // greater than zero is saved.
            if (PlayerPrefs.GetInt("SettingMusicOff") > 0)
            {
                IsBGSongOff = true;
            }
            else
            {
                IsBGSongOff = false;
            }
            if (PlayerPrefs.GetInt("SettingSfxOff") > 0)
            {
                IsSfxOff = true;
            }
            else
            {
                IsSfxOff = false;
            }
        }

        public bool IsBGSongOff { get; set; }
        public bool IsSfxOff { get; set; }
        public bool IsPause { get; set; }

        public void PlaySong(AudioClip song)
        {
            if (!IsBGSongOff)
            {
                // The fade-out runs only when music is on; otherwise the clip is not swapped and
                // the current source is left untouched.
                BGAudioSource.DOFade(0, 1f).OnComplete(() =>
                {

                    // Checked again because the flag can change during the one-second fade; if it
                    // did, the source stays at volume 0 with its old clip.
                    if (!IsBGSongOff)
                    {
                        BGAudioSource.clip = song;
                        BGAudioSource.Play();

                        BGAudioSourceWaves.clip = SoundWaves;
                        BGAudioSourceWaves.Play();

                        // Fades back to 0.2, not 1, so the song sits under the effects.
                        BGAudioSource.DOFade(0.2f, 1f);
                    }
                });
            }
        }

        public void PlaySfx(AudioClip sfx)
        {
            if (!IsSfxOff)
            {
                // With an empty pool the loop never runs, isAdded stays false and the effect is
                // not played.
                bool isAdded = false;
                for (int i = 0; i < SfxAudioSource.Count; i++)
                {
                    if (!SfxAudioSource[i].isPlaying)
                    {
                        SfxAudioSource[i].clip = sfx;
                        SfxAudioSource[i].Play();
                        return;
                    }

                    // Reached on the last element only when every earlier source was busy too,
                    // because an idle one returns early.
                    if (i == SfxAudioSource.Count - 1)
                    {
                        isAdded = true;
                    }
                }

                if (isAdded)
                {
                    var audio = gameObject.AddComponent<AudioSource>();
                    SfxAudioSource.Add(audio);
                    audio.clip = sfx;
                    audio.Play();
                }
            }
        }

        public void SetVolumBG(int volume)
        {
            // The int argument gives whole steps only, so 0 mutes the song and 1 sets full volume.
            BGAudioSource.volume = volume;
        }

        public void SetVolumeSfx(int volume)
        {
            for (int i = 0; i < SfxAudioSource.Count; i++)
            {
                SfxAudioSource[i].volume = volume;
            }
        }

        public void StopAllSounds()
        {
            for (int i = 0; i < SfxAudioSource.Count; i++)
            {
                SfxAudioSource[i].Stop();
            }

            BGAudioSource.Stop();
            BGAudioSourceWaves.Stop();
        }

        public void PauseAllSounds()
        {
            // IsPause is set here and cleared by ContinueSounds; these two methods do not
            // otherwise read it.
            IsPause = true;
            for (int i = 0; i < SfxAudioSource.Count; i++)
            {
                SfxAudioSource[i].Pause();
            }

            BGAudioSource.Pause();
            BGAudioSourceWaves.Pause();
        }

        public void ContinueSounds()
        {
            IsPause = false;
            // A switched-off category stays paused, so turning music off while paused keeps it
            // silent after resuming.
            if (!IsBGSongOff)
            {
                BGAudioSource.UnPause();
                BGAudioSourceWaves.UnPause();
            }

            if (!IsSfxOff)
            {
                for (int i = 0; i < SfxAudioSource.Count; i++)
                {
                    SfxAudioSource[i].UnPause();
                }
            }
        }

        public void PlaySongHomeScreen()
        {
            PlaySong(SongHomeScreen);
        }

        public void PlaySongGamePlay()
        {
            PlaySong(SongGamePlay);
        }
    }
}
