/*
 * Declares the game's enumerations: gems, wind direction, modes, tutorial steps, boosters, ads,
 * analytics names and dispatcher events. Only WeekDay sets an explicit value. In every other enum
 * with members, each member's number is its position from zero, and the first member is what an
 * unset field of that type holds. Some sets line up by name but not by number, such as BoosterType
 * against AdsVideoAction. The analytics enums are sent by their spelling, so their text matters as
 * much as their value.
 */
namespace MisaVan
{
    /// <summary>
    /// A gem. ITEM1..ITEM6 are the colours (green, blue, red, yellow, violet, white) and must be
    /// 1..6, since pieces are dealt as (ItemType)Random.Range(1, n); FULL_ITEM, the Magic Star, is
    /// 0 so that sprite arrays are indexed by the value; NONE is an empty slot.
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// Being first also makes FULL_ITEM the default of an unset ItemType field, so a fresh gem
        /// reads as the Magic Star rather than NONE.
        /// </summary>
        FULL_ITEM,
        ITEM1,
        ITEM2,
        ITEM3,
        ITEM4,
        ITEM5,
        ITEM6,
        /// <summary>
        /// NONE is 7, one past ITEM6. With Random.Range's exclusive upper bound, dealing with n at
        /// most 7 yields only 1..6, never NONE or FULL_ITEM.
        /// </summary>
        NONE
    }

    /// <summary>
    /// The wind. The values go round counter-clockwise from RIGHT, since the arrow is turned by 90
    /// degrees per value.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// UP is 1 and turns the arrow 90 degrees, LEFT is 2 for 180, and DOWN is 3 for 270. The
        /// next direction counter-clockwise is (value + 1) % 4, so DOWN wraps to RIGHT.
        /// </summary>
        RIGHT,
        UP,
        LEFT,
        DOWN
    }

    public enum GameMode
    {
        /// <summary>
        /// CLASSIC is 0, so it is the value of an unset GameMode.
        /// </summary>
        CLASSIC,
        ADVENTURE
    }

    public enum StepTutorial
    {
        /// <summary>
        /// STEP1..STEP5 run 0..4 and FINISH is 5, so FINISH also equals the number of steps, and
        /// step number n is the member with value n - 1.
        /// </summary>
        STEP1,
        STEP2,
        STEP3,
        STEP4,
        STEP5,
        FINISH
    }

    /// <summary>
    /// How far a booster has been refilled in this game.
    /// </summary>
    public enum StepBuyMoreBooster
    {
        /// <summary>
        /// NONE is 0, the default, so a freshly reset field reads as not yet refilled. WATCH_VIDEO
        /// is 1 and IAP is 2.
        /// </summary>
        NONE,
        WATCH_VIDEO,
        IAP
    }

    public enum BoosterType
    {
        /// <summary>
        /// BOOSTER1..BOOSTER4 are 0..3 although named from 1. AdsVideoAction's BUYMORE_BOOSTER1..4
        /// are 1..4, so BOOSTER3 (2) and BUYMORE_BOOSTER3 (3) differ by one when converting by
        /// number.
        /// </summary>
        BOOSTER1,
        BOOSTER2,
        BOOSTER3,
        BOOSTER4
    }

    public enum TypeBuyBooster
    {
        /// <summary>
        /// IAP is 0 here but 2 in StepBuyMoreBooster, so the values of the two enums do not match.
        /// </summary>
        IAP,
        WATCH_VIDEO_ADS
    }

    public enum BlockAction
    {
        SWITCH_ITEM,
        REMOVE_ITEM,
        RAINBOW_ITEM
    }

    public enum ScoreType
    {
        MULTI_GEM_COLOR,
        MULTI_LINE,
        MULTI_TIMES
    }

    public enum ZoomInOutScreen
    {
        HOME_TO_GAMEPLAY,
        GAMEPLAY_TO_HOME,
        GAMEOVER_TO_PLAYAGAIN,
        START_VIDEO_STORY,
        END_VIDEO_STORY
    }

    public enum TabsGameCenter
    {
        LEADERBOARD_CLASSIC,
        LEADERBOARD_ADVANCED,
        ACHIEVEMENTS
    }

    public enum SCENE_TYPE
    {
        HOME,
        GAMEPLAY,
        GAMEOVER
    }

    /// <summary>
    /// Numbered as java.util.Calendar numbers days, since the reminder plugin takes the value.
    /// </summary>
    public enum WeekDay
    {
        /// <summary>
        /// SUN = 1 sets the start and the later members count on from it, so MON is 2, WED is 4 and
        /// SAT is 7. No member is 0, so an unset WeekDay has no name.
        /// </summary>
        SUN = 1,
        MON,
        TUE,
        WED,
        THU,
        FRI,
        SAT
    }

    public enum AdsType
    {
        INTERSTITIAL,
        VIDEO_REWARDED
    }

    public enum AdsInterstitialAction
    {
        GAMEOVER,
        GAMEOVER_RETURN_HOME,
        GAMEPLAY_RESTART,
        GAMEPLAY_RETURN_HOME
    }

    /// <summary>
    /// What a watched rewarded video grants; NONE grants nothing.
    /// </summary>
    public enum AdsVideoAction
    {
        /// <summary>
        /// NONE is 0, the default, so an unset action grants nothing. BUYMORE_UNDO is 5 and
        /// CONTINUE_PLAY_GAME is 6.
        /// </summary>
        NONE,
        BUYMORE_BOOSTER1,
        BUYMORE_BOOSTER2,
        BUYMORE_BOOSTER3,
        BUYMORE_BOOSTER4,
        BUYMORE_UNDO,
        CONTINUE_PLAY_GAME
    }

    public enum ResourcesAction
    {
        Earn,
        Spend
    }

    public enum ResourcesUpdate
    {
        BOOSTER,
        UNDO
    }

    /// <summary>
    /// The kind of a text in StreamingAssets/dataTextJson.json; the file numbers them.
    /// </summary>
    public enum TypeTextData
    {
    }

    /// <summary>
    /// Screens as analytics names them (the names are sent as they are).
    /// </summary>
    public enum ScreenView
    {
        /// <summary>
        /// The spelling of each member, case included, is the screen name sent, so renaming one
        /// shows up in analytics as a different screen.
        /// </summary>
        Scr_Achievements,
        Scr_Booster1_Lock,
        Scr_Booster1_Refill,
        Scr_Booster1_UnLock,
        Scr_Booster2_Lock,
        Scr_Booster2_Refill,
        Scr_Booster2_UnLock,
        Scr_Booster3_Lock,
        Scr_Booster3_Refill,
        Scr_Booster3_UnLock,
        Scr_Booster4_Lock,
        Scr_Booster4_Refill,
        Scr_Booster4_UnLock,
        Scr_FirstComeHome,
        Scr_GameOver_Advanced,
        Scr_GameOver_Classic,
        Scr_GamePause,
        Scr_GamePlay_Advanced,
        Scr_GamePlay_Classic,
        Scr_Guide,
        Scr_Home,
        Scr_HomeSetting,
        Scr_Leaderboard_Advance,
        Scr_Leaderboard_Classic,
        Scr_Loading,
        Scr_Notification,
        Scr_Rating
    }

    /// <summary>
    /// Buttons as analytics names them (the names are sent as they are).
    /// </summary>
    public enum TapButtonName
    {
        /// <summary>
        /// As with ScreenView, each member's text is sent exactly. Any change of spelling, even of
        /// case, appears in analytics as a new button name.
        /// </summary>
        btn_achievements,
        btn_allow_notification,
        btn_buymore_undo,
        btn_buymoreAds_booster1,
        btn_buymoreAds_booster2,
        btn_buymoreAds_booster3,
        btn_buymoreAds_booster4,
        btn_buymoreIAP_booter1,
        btn_buymoreIAP_booter2,
        btn_buymoreIAP_booter3,
        btn_buymoreIAP_booter4,
        btn_click_btn_booster1,
        btn_click_btn_booster2,
        btn_click_btn_booster3,
        btn_click_btn_booster4,
        btn_close_booster1,
        btn_close_booster2,
        btn_close_booster3,
        btn_close_booster4,
        btn_close_gameover,
        btn_close_guide,
        btn_close_home_setting,
        btn_close_notification,
        btn_close_pause,
        btn_close_rating,
        btn_dontallow_notification,
        btn_feedback_gameover,
        btn_feedback_home,
        btn_gameover_keep_playing,
        btn_gameover_restart,
        btn_gameplay_restart,
        btn_gameplay_return_home,
        btn_gameplay_setting_music,
        btn_gameplay_setting_sound,
        btn_gameplay_show_confirm_restart,
        btn_guide,
        btn_home_setting,
        btn_home_setting_music,
        btn_home_setting_sound,
        btn_leaderboard_advanced,
        btn_leaderboard_classic,
        btn_lock_booster1,
        btn_lock_booster2,
        btn_lock_booster3,
        btn_lock_booster4,
        btn_panel_buymore_booster1,
        btn_panel_buymore_booster2,
        btn_panel_buymore_booster3,
        btn_panel_buymore_booster4,
        btn_pause,
        btn_play_adv,
        btn_play_classic,
        btn_play_video_story,
        btn_rating_1_star,
        btn_rating_2_star,
        btn_rating_3_star,
        btn_rating_4_star,
        btn_rating_5_star,
        btn_restore_transaction,
        btn_return_home_omc,
        btn_send_feedback_rating,
        btn_share_fb,
        btn_show_leaderboard,
        btn_skip_video_story,
        btn_undo,
        btn_unlock_booster1,
        btn_unlock_booster2,
        btn_unlock_booster3,
        btn_unlock_booster4
    }

    /// <summary>
    /// Analytics events; each name is the event name sent.
    /// </summary>
    public enum EventTrackingType
    {
        /// <summary>
        /// The names mix upper and lower case. Since each is sent as it stands, the case is part of
        /// the event name and has to be kept when adding or renaming members.
        /// </summary>
        ACHIEVEMENT_UNLOCK,
        AD_CLICK,
        AD_OFFER,
        ADVANCE_UNLOCK,
        CLICK_BANNER,
        CLICK_INTERSTITIAL,
        CLICK_VIDEO_ADS,
        CLOSED_INTERSTITIAL,
        CLOSED_VIDEO_REWARDED,
        COMPLETED_REWARDED_AD,
        DAY_1_RETURN,
        finish_1st_game_d1,
        FINISH_2ND_GAME,
        FINISH_3RD_GAME,
        FIRST_ADVANCE_PLAY,
        FIRST_GAMEOVER,
        FIRST_IAP,
        FIRST_INTERACTION,
        FIRST_LAUNCH,
        GAMEOVER_ADV,
        GAMEOVER_CLSC,
        GAMEOVER_OMC_ADV,
        GAMEOVER_OMC_CLSC,
        get_appsflyer_mediasource,
        ITEM_ACQUIRED,
        ITEM_SPEND,
        LOAD_BANNER_FAILED,
        LOAD_BANNER_SUCCESS,
        LOAD_INTERSTITIAL_FAILED,
        LOAD_INTERSTITIAL_SUCCESS,
        LOAD_REWARDED_AD_SUCCESS,
        LOAD_VIDEO_REWARDED_FAILED,
        LOG_PURCHASE,
        MIN_10_MARK,
        MIN_15_MARK,
        MIN_1_MARK,
        MIN_2_MARK,
        MIN_3_MARK,
        MIN_5_MARK,
        MIN_7_MARK,
        OPEN_2ND_SESSION_D1,
        OPEN_3RD_SESSION_D2,
        purchase_iap,
        PUSH_NOTIFICATION_END,
        RATING,
        RESOURCE_UPDATE,
        RETRY_AFTER_FIRST_GAME,
        REWARDED_AD_OFFER,
        SCREEN_VIEW,
        SERVER_CONFIRMED_FEEDBACK_FAILED,
        SERVER_CONFIRMED_FEEDBACK_SUCCESS,
        service_error,
        SESSION_END,
        SESSION_START,
        show_ad,
        show_banner,
        show_interstitial,
        SHOW_INTERSTITIAL_SUCCESS,
        SHOW_REWARDED_AD,
        TUTO_COMPLETE,
        TUTO_START,
        TUTO_STEP
    }

    /// <summary>
    /// The events EventDispatcher carries; EventBroadcast raises each one.
    /// </summary>
    public enum EventID
    {
        /// <summary>
        /// The members are in alphabetical order and numbered by position, so adding one in the
        /// middle changes the number of every member after it.
        /// </summary>
        AnimationNextRound,
        AnimationTopDecor,
        BuyMoreBooster,
        BuyMoreUndo,
        CancelChangeItems,
        ChoosedBlockChangeItems,
        ConnectionFailed,
        DisableUIInteract,
        FirebaseFetchDataDone,
        GameOver,
        OneMoreChance,
        PlusBonusBooster,
        PlusScoreGameOver,
        ResetGame,
        SetBlockInitCanClick,
        SetTimeHelpChangeDirection,
        SetTimeHelpRainbow,
        SetTimeHelpRemoveItems,
        SetTimeHelpSwitchItems,
        SetupReplaceHighestScore,
        SetupTypeBGBlock,
        ShowAnimationBirdRemoveItem,
        ShowAnimationFlag,
        ShowAnimationSwitchItems,
        ShowDataGameCenter,
        ShowHighestScore,
        ShowInfo,
        ShowLoading,
        ShowNotificationPopup,
        ShowParticleLeafRelax,
        ShowPopupRateForUs,
        ShowScore,
        ShowScoreContent,
        ShowUndoInitSlot,
        TutorialChooseCell,
        TutorialGetPositionCellChoose,
        TutorialNextStep,
        UnlockBooster,
        UnlockBoosterByScore,
        ZoomInOutEnd,
        ZoomInOutStart
    }
}
