/*
 * Controls the home settings panel: music and sound-effect toggles, a story-video button and
 * one-time first-interaction tracking. Each toggle flips a flag on the SoundManager singleton,
 * refreshes its icon from a two-sprite array and persists the choice in PlayerPrefs. The video
 * button only starts a zoom transition; playback begins when ZoomInOutEnd comes back with
 * START_VIDEO_STORY, so those two listeners work as a pair. Init has to run before the first
 * settings tap so the first-interaction flag is loaded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MisaVan
{
	[Serializable]
	public class UISetting
    {
        public Button BtnSetting;

        public Button BtnWatchVideoStory;

        public GameObject BGVideoStory;

        public VideoStory VideoStoryScript;

        public GameObject PanelSetting;

        public Button BtnX;       

        public Button BtnSettingMusic;

        public Button BtnSettingSfx;

        public Sprite[] SpriteMusic;

        public Image ImgMusic;

        public Sprite[] SpriteSfx;

        public Image ImgSfx;

        private bool isFirstTimeInteraction;

        public void Init()
        {
            // GetInt returns 0 for a missing key, so on a fresh install the flag starts true.
            isFirstTimeInteraction = PlayerPrefs.GetInt("FirstTimeInteraction") > 0 ? false:true;
        }

        public void AddListener()
		{
			BtnSetting.onClick.AddListener(HandleBtnSetting_Click);
			BtnSettingMusic.onClick.AddListener(HandleSettingMusic_Click);
			BtnSettingSfx.onClick.AddListener(HandleBtnSettingSfx_Click);
            BtnWatchVideoStory.onClick.AddListener(HandleWatchVideoStory);
			BtnX.onClick.AddListener (HandleBtnX_Click);
            EventDispatcher.AddListener<ZoomInOutScreen>(EventID.ZoomInOutEnd, HandleWatchVideoAfterZoom);
		}

		public void RemoveListener()
		{
			BtnSetting.onClick.RemoveListener(HandleBtnSetting_Click);
			BtnSettingMusic.onClick.RemoveListener(HandleSettingMusic_Click);
			BtnSettingSfx.onClick.RemoveListener(HandleBtnSettingSfx_Click);
            BtnWatchVideoStory.onClick.RemoveListener(HandleWatchVideoStory);
			BtnX.onClick.RemoveListener (HandleBtnX_Click);
            EventDispatcher.RemoveListener<ZoomInOutScreen>(EventID.ZoomInOutEnd, HandleWatchVideoAfterZoom);
		}

        private void HandleWatchVideoStory()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            Singleton<EventBroadcast>.Instance.ZoomInOutStart(ZoomInOutScreen.START_VIDEO_STORY);
            TrackingManager.TrackingTapButton(TapButtonName.btn_play_video_story);
        }

        public void HandleWatchVideoAfterZoom(ZoomInOutScreen screen)
        {
            // ZoomInOutEnd is shared by other transitions, so only the video-story one starts
            // playback here.
            if(screen == ZoomInOutScreen.START_VIDEO_STORY)
            {
                BGVideoStory.SetActive(true);
                VideoStoryScript.PlayVideoStory();
            }
        }

        private void HandleRestoreTransaction()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            Singleton<IAPManager>.Instance.RestoreTransaction();
            TrackingManager.TrackingTapButton(TapButtonName.btn_restore_transaction);
        }

        private void HandleBtnSettingSfx_Click()
		{
			// The flag is flipped before SettingSfx so the icon shows the new state.
			Singleton<SoundManager>.Instance.IsSfxOff = !Singleton<SoundManager>.Instance.IsSfxOff;
			SettingSfx ();
			if(Singleton<SoundManager>.Instance.IsSfxOff)
			{
				PlayerPrefs.SetInt("SettingSfxOff",1);
			}
			else
			{
				PlayerPrefs.SetInt("SettingSfxOff",0);
			}
			Singleton<SoundManager>.Instance.PlaySfx (Singleton<SoundManager>.Instance.SfxTouchButton);
            TrackingManager.TrackingTapButton(TapButtonName.btn_home_setting_sound);
		}

		private void HandleSettingMusic_Click()
		{
			Singleton<SoundManager>.Instance.IsBGSongOff = !Singleton<SoundManager>.Instance.IsBGSongOff;
			SettingMusic ();
			if(Singleton<SoundManager>.Instance.IsBGSongOff)
			{
				PlayerPrefs.SetInt("SettingMusicOff",1);
				// Music is only paused when the background source is actually playing.
				if(Singleton<SoundManager>.Instance.BGAudioSource.isPlaying)
				{
					Singleton<SoundManager>.Instance.PauseAllSounds();
				}
			}
			else
			{
				PlayerPrefs.SetInt("SettingMusicOff",0);
				// Turning music back on resumes sounds when SoundManager reports a pause;
				// otherwise it starts the home song from scratch.
				if(Singleton<SoundManager>.Instance.IsPause)
				{
					Singleton<SoundManager>.Instance.ContinueSounds();
				}
				else
				{
					Singleton<SoundManager>.Instance.PlaySongHomeScreen();
				}
			}
            TrackingManager.TrackingTapButton(TapButtonName.btn_home_setting_music);
		}

		private void SettingSfx()
		{
			if(Singleton<SoundManager>.Instance.IsSfxOff)
			{
				// Index 0 is used when sound effects are off and index 1 when they are on, so
				// SpriteSfx needs two entries (SpriteMusic follows the same rule).
				ImgSfx.sprite = SpriteSfx[0];
			}
			else
			{
				ImgSfx.sprite = SpriteSfx[1];
			}
		}

		private void SettingMusic()
		{
			if(Singleton<SoundManager>.Instance.IsBGSongOff)
			{
				ImgMusic.sprite = SpriteMusic[0];
			}
			else
			{
				ImgMusic.sprite = SpriteMusic[1];
			}
		}	

        private void HandleBtnSetting_Click()
        {
            // Both icons are refreshed on every opening so they match flags that may have changed
            // elsewhere.
            SettingMusic();
            SettingSfx();
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            PanelSetting.SetActive(true);
            TrackingManager.TrackingTapButton(TapButtonName.btn_home_setting);
            // The first-interaction event fires once per install, because the persisted key stops
            // it on later launches.
            if(isFirstTimeInteraction)
            {
                TrackingManager.TrackingGameEvent(EventTrackingType.FIRST_INTERACTION, ParameterTrackingName.CONTENT_ID, TapButtonName.btn_home_setting.ToString());
                isFirstTimeInteraction = false;
                PlayerPrefs.SetInt("FirstTimeInteraction", 1);
            }
            TrackingManager.TrackingScreenView(ScreenView.Scr_HomeSetting);
        }

        public void HandleBtnX_Click()
        {
			Singleton<SoundManager>.Instance.PlaySfx (Singleton<SoundManager>.Instance.SfxTouchButton);
			PanelSetting.SetActive (false);
            // Closing always sets the tracked screen to Home, whatever screen was recorded before.
            GameLogic.Instance.CurrentScreenView = ScreenView.Scr_Home;
            TrackingManager.TrackingTapButton(TapButtonName.btn_close_home_setting);
        }
    }
}
