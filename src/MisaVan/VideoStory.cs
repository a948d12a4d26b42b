/*
 * Plays a story video the first time the game starts and otherwise hides itself at once. A
 * PlayerPrefs key marks the video as shown; the first run hides the banner ad, mutes background
 * music, then prepares and plays the video in a coroutine. Whether the video ends or is skipped,
 * SetupStopVideo restores sleep and music and starts a zoom transition tagged END_VIDEO_STORY.
 * When the matching ZoomInOutEnd event arrives, the banner returns, Game Center authentication
 * runs and the object deactivates. Listeners are added in Start and removed only in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Events;

namespace MisaVan
{
    public class VideoStory : MonoBehaviour
    {
        public Button BtnSkip;
        public RawImage TextureVideo;
        public VideoPlayer videoPlay;
        public AudioSource audioVideo;
        public RectTransform SizeVideo;
        public RectTransform canvas;
        private bool isHideBanner;
        private bool isFirstTimeShow;
        private bool isVideoTurnOffMusic;

        private void Start()
        {
            AddListener();
            // GetInt returns 0 for a missing key, so a first launch takes this branch.
            if (PlayerPrefs.GetInt("ShowVideoStory") <= 0)
            {
                isFirstTimeShow = true;
                PlayVideoStory();
                // The key is written as playback starts, not when it ends, so leaving mid-video
                // still counts as shown.
                PlayerPrefs.SetInt("ShowVideoStory", 1);
                Singleton<AdManager>.Instance.HideBanner();
                Singleton<AdManager>.Instance.IsPlayVideo = true;
                isHideBanner = true;
            }
            else
            {
                gameObject.SetActive(false);
                Singleton<AdManager>.Instance.ShowBanner();
                Singleton<GameCenterManager>.Instance.AuthenticateToGameCenter();
                GameLogic.Instance.CheckTrackingMinMark();
            }
        }

        public void AddListener()
        {
            BtnSkip.onClick.AddListener(OnBtnSkip_Click);
            EventDispatcher.AddListener<ZoomInOutScreen>(EventID.ZoomInOutEnd, HandleSkipVideoStory);
        }

        public void RemoveListener()
        {
            BtnSkip.onClick.RemoveListener(OnBtnSkip_Click);
            EventDispatcher.RemoveListener<ZoomInOutScreen>(EventID.ZoomInOutEnd, HandleSkipVideoStory);
        }

        public void PlayVideoStory()
        {
            // Height keeps the 1440:1920 shape from the canvas width; a width of 1080 gives a
            // height of 1440.
            SizeVideo.sizeDelta = new Vector2(canvas.sizeDelta.x, canvas.sizeDelta.x * 1920 / 1440);
            Singleton<EventBroadcast>.Instance.ShowLoading(true);
            // The player's music setting is read before TurnOffMusic forces IsBGSongOff to true,
            // so the video's sound follows the player's real choice.
            if (Singleton<SoundManager>.Instance.IsBGSongOff)
            {
                audioVideo.volume = 0;
            }
            else
            {
                audioVideo.volume = 1;
            }

            TurnOffMusic();
            StartCoroutine(PlayVideo());
        }

        private void OnDestroy()
        {
            RemoveListener();
        }

        /// <summary>
        /// Keeps the screen awake and the RawImage hidden until the video is prepared; the loading
        /// indicator stays up until playback begins.
        /// </summary>
        IEnumerator PlayVideo()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            TextureVideo.enabled = false;
            videoPlay.Prepare();
            //Wait until video is prepared
            while (!videoPlay.isPrepared)
            {
                Debug.Log("Preparing Video");
                yield return null;
            }
            TextureVideo.enabled = true;
            //Assign the Texture from Video to RawImage to be displayed
            TextureVideo.texture = videoPlay.texture;
            //Play Video
            videoPlay.Play();
            Singleton<EventBroadcast>.Instance.ShowLoading(false);

            // Waits out playback plus one second before SetupStopVideo runs.
            while (videoPlay.isPlaying)
            {
                yield return null;
            }

            Debug.Log("Video play done!");
            yield return new WaitForSeconds(1f);
            SetupStopVideo();
        }

        public void OnBtnSkip_Click()
        {
            SetupStopVideo();
            TrackingManager.TrackingTapButton(TapButtonName.btn_skip_video_story);
        }

        private void SetupStopVideo()
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            // Setting HOME asks for the home song, which plays only once TurnOnMusic unmutes it.
            Singleton<SceneHandle>.Instance.SetSceneType(SCENE_TYPE.HOME);
            TurnOnMusic();
            Singleton<EventBroadcast>.Instance.ZoomInOutStart(ZoomInOutScreen.END_VIDEO_STORY);
            // Only the first-show path calls this here, since the other path calls it in Start.
            if (isFirstTimeShow)
            {
                GameLogic.Instance.CheckTrackingMinMark();
            }           
        }

        private void HandleSkipVideoStory(ZoomInOutScreen screen)
        {
            if (screen == ZoomInOutScreen.END_VIDEO_STORY)
            {
                // isHideBanner makes the banner and ad restore run once, and only when Start hid
                // the banner.
                if (isHideBanner)
                {
                    isHideBanner = false;
                    Singleton<AdManager>.Instance.ShowBanner();
                    Singleton<AdManager>.Instance.IsPlayVideo = false;
                    Singleton<GameCenterManager>.Instance.AuthenticateToGameCenter();
                }
                // Deactivating the object also ends a still-running PlayVideo coroutine.
                videoPlay.Stop();
                gameObject.SetActive(false);
            }
        }

        private void TurnOffMusic()
        {
            if (! Singleton<SoundManager>.Instance.IsBGSongOff)
            {
                // The flag records that the video muted the music, so TurnOnMusic restores only
                // what it turned off and a player who had music off stays muted.
                isVideoTurnOffMusic = true;
                Singleton<SoundManager>.Instance.IsBGSongOff = true;

                Singleton<SoundManager>.Instance.BGAudioSource.Pause();
                Singleton<SoundManager>.Instance.BGAudioSourceWaves.Pause();
            }
        }

        private void TurnOnMusic()
        {
            if (isVideoTurnOffMusic)
            {
                isVideoTurnOffMusic = false;
                Singleton<SoundManager>.Instance.IsBGSongOff = false;
                Singleton<SoundManager>.Instance.PlaySongHomeScreen();
            }
        }
    }
}
