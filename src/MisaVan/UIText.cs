/*
 * Holds the game's fixed display text, grouped by screen in nested static classes. Most entries
 * are const, but the tutorial and achievement texts are static fields and can be reassigned at
 * runtime. Entries with {0} or {1} are composite format strings that callers fill in with
 * string.Format. The <color=orange> tags are rich-text markup that shows as color only in text
 * components with rich text enabled.
 */
namespace MisaVan
{
    public static class UIText
    {
        /// <summary>
        /// Page texts for the classic and advanced tutorials; \n forces a line break in the
        /// rendered text.
        /// </summary>
        public static class TutorialContent
        {
            //Content of each page
            public static string TapToContinue = "Tap anywhere to continue!";
            /// <summary>
            /// A_ContentStep21 and A_ContentStep22 below repeat this text and the next word for
            /// word, so a wording change belongs in both places.
            /// </summary>
            public static string ContentStep21 = "First, its <color=orange>yer turn</color>! \nPlace all ye Gems on the board...";
            public static string ContentStep22 = "Again...";

            public static string ContentStep31 = "Now the <color=orange>wind blows</color>!";

            public static string ContentStep53 = "Keep an eye <color=orange>on the flag</color> for the wind's direction!";
            public static string ContentStep54 = "Oh! \nIt just <color=orange>changes</color> direction \nthe <color=orange>Wind</color> should <color=orange>go left</color> now.";
            public static string ContentStep56 = "All gems will \n<color=orange>fall to the LEFT side</color>\n of the board in the next turn.";

            public static string ContentStep61 = "Match more gems and\n get the <color=orange>BEST SCORE</color>!";

            //Tutorial advanced mode
            public static string A_ContentStep1 =
                "Avast ye! There is something new...";

            public static string A_ContentStep21 =
                "First, its <color=orange>yer turn</color>! \nPlace all ye Gems on the board...";

            public static string A_ContentStep22 = "Again...";

            public static string A_ContentStep31 = "Excellent!";
            /// <summary>
            /// The diagonal matching described here is the same advanced-mode rule stated in
            /// GuideContent.ContentPage10.
            /// </summary>
            public static string A_ContentStep4 = "Yo Ho! Now ye can match gems in diagonal lines. It's much challenging than it seems. Plan yer moves carefully!";
        }
        /// <summary>
        /// Holds the permission prompt texts, the combo and gem color words, and the message
        /// templates in Content.
        /// </summary>
        public static class Notification
        {
            public const string Description = "Allow us to inform you about yer progression?";
            public const string DontAllow = "Not now";
            public const string Allow = "Allow";

            public const string NoContentToShow = "You are great player!";

            /// <summary>
            /// Single-word labels that fit a {1} slot in Content. For example,
            /// string.Format(Content[1], 25, Combo3) yields You have made total 25 Triple clear.
            /// Awesome!
            /// </summary>
            public const string Combo2 = "Double";
            public const string Combo3 = "Triple";
            public const string Combo4 = "Quadra";
            public const string Combo5 = "Penta";
            public const string MegaCombo = "Mega";

            public const string GreenGem = "Green";
            public const string BlueGem = "Blue";
            public const string RedGem = "Red";
            public const string YellowGem = "Yellow";
            public const string VioletGem = "Violet";
            public const string WhiteGem = "White";

            /// <summary>
            /// Eight templates sit at indices 0 to 7, the same range as the values in
            /// NotificationVar's ChooseContent arrays. Indices 0, 1, 4, 5 and 7 take two arguments
            /// and 2, 3 and 6 take one. string.Format throws FormatException if it gets fewer
            /// arguments than a template references, and ignores extra ones.
            /// </summary>
            public static readonly string[] Content =
            {
                "You have cleared total {0} gems in {1} game(s).",
                "You have made total {0} {1} clear. Awesome!",
                "Total {0} Magic Star Gems have been created.",
                "Fantastic! {0} multi-color matches have been made.",
                "You've achieved {0} of total {1} achievements!",
                "In average, you've made about {0} {1} clear each game.",
                "Total {0} multi-lines matches have been made. YO-HO-HO!",
                "Clever! {0} of {1} gems have been cleared so far !!!"
            };
        }
        /// <summary>
        /// Achievement descriptions. Each array matches its threshold array in
        /// AchievementCondiction entry for entry, with QuadraLines pairing with QuadroLines and
        /// Rainbows with RainbowGems, so a threshold change needs its text changed too.
        /// </summary>
        public static class Achievements
        {
            public static string[] Highscore =
            {
                "Get high Score 500",
                "Get high Score 800",
                "Get high Score 1500",
                "Get high Score 2000",
                "Get high Score 3500",
                "Get high Score 6000",
                "Get high Score 9000",
                "Get high Score 15000",
                "Get high Score 20000"
            };

            public static string[] DoubleLines =
            {
                "Get 10 double lines",
                "Get 20 double lines",
                "Get 30 double lines",
                "Get 50 double lines",
                "Get 80 double lines",
                "Get 130 double lines"
            };
            public static string[] TripleLines =
            {
                "Get 10 triple lines",
                "Get 20 triple lines",
                "Get 30 triple lines",
                "Get 50 triple lines",
                "Get 80 triple lines",
                "Get 130 triple lines"
            };
            public static string[] QuadraLines =
            {
                "Get 10 quadra lines",
                "Get 20 quadra lines",
                "Get 30 quadra lines",
                "Get 50 quadra lines",
                "Get 80 quadra lines",
                "Get 130 quadra lines"
            };
            public static string[] PentaLines =
            {
                "Get 10 penta lines",
                "Get 20 penta lines",
                "Get 30 penta lines",
                "Get 50 penta lines",
                "Get 80 penta lines",
                "Get 130 penta lines"
            };
            public static string[] MegaLines =
            {
                "Get 10 mega lines",
                "Get 20 mega lines",
                "Get 30 mega lines",
                "Get 50 mega lines",
                "Get 80 mega lines",
                "Get 130 mega lines"
            };
            public static string[] Rainbows =
            {
                "Create 1 rainbow gem",
                "Create 3 rainbow gems",
                "Create 5 rainbow gems",
                "Create 7 rainbow gems",
                "Create 9 rainbow gems"
            };
        }
        /// <summary>
        /// Booster screen texts. Boosters are numbered 1 to 4 as Change of Wind, Volcano, Seagull
        /// and Magic Star, the same order as the volcano, seagulls and magicstar animation names
        /// that UIUnlockBoosterByScore plays for BOOSTER2 to BOOSTER4.
        /// </summary>
        public static class Booster
        {
            public const string DescriptionEmptyBoard = "The board must not be empty";
            public const string NoBoosterLeft = "No Booster Left";
            public const string DesBonusBooster = "Unused boosters will be converted to score when game is over";
            public const string UnlockNow = "Unlock Now!";
            public const string BuyMore3 = "GET 3";
            public const string BuyMore12 = "BUY 12";
            public const string WarningRealMoney = "Your purchased items only available in this current game and will be reset if you start a new one.";
            public const string WatchVideo = "Watch Video";
            /// <summary>
            /// Prices are plain text: $0.99 for refills and Booster1, rising by one dollar per
            /// booster to $3.99 for Booster4.
            /// </summary>
            public const string CostIAPBuyMore = "$0.99";
            public const string NoMore = "You can refill this booster only once every game.";

            public const string TitleBooster1 = "Change of Wind";
            public const string DesBooster1 = "Change direction of the wind.";
            /// <summary>
            /// Each UnlockPoints text takes the point cost as {0}; for example, 2000 gives Unlock:
            /// 2000 points.
            /// </summary>
            public const string UnlockPointsBooster1 = "Unlock: {0} points";
            /// <summary>
            /// Same text as DesBooster1. Every booster has this duplicate pair, so an edit must be
            /// made twice.
            /// </summary>
            public const string DesUnlockBooster1 = "Change direction of the wind.";
            public const string UnlockBooster1Success = "Unlock Change of Wind booster!";
            public const string CostIAPBooster1 = "$0.99";

            public const string TitleBooster2 = "Volcano";
            public const string DesBooster2 = "Swap position of the selected gems.";
            public const string UnlockPointsBooster2 = "Unlock: {0} points";
            public const string DesUnlockBooster2 = "Swap position of the selected gems.";
            public const string UnlockBooster2Success = "Unlock Volcano booster!";
            public const string CostIAPBooster2 = "$1.99";

            public const string TitleBooster3 = "Seagull";
            public const string DesBooster3 = "Pick one gem and remove it from the board.";
            public const string UnlockPointsBooster3 = "Unlock: {0} points";
            public const string DesUnlockBooster3 = "Pick one gem and remove it from the board.";
            public const string UnlockBooster3Success = "Unlock Seagull booster!";
            public const string CostIAPBooster3 = "$2.99";

            public const string TitleBooster4 = "Magic Star";
            public const string DesBooster4 = "Turn the selected gem and 3 gems of the same color to Magic Star gems.";
            public const string UnlockPointsBooster4 = "Unlock: {0} points";
            public const string DesUnlockBooster4 = "Turn the selected gem and 3 gems of the same color to Magic Star gems.";
            public const string UnlockBooster4Success = "Unlock Magic Star booster!";
            public const string CostIAPBooster4 = "$3.99";
        }
        public static class Congratulation
        {
            public const string DOUBLE = "Double Lines";
            public const string TRIPPLE = "Triple Lines";
            public const string QUADRO = "Quadra Lines";
            public const string PENTA = "Penta Lines";
            public const string MEGA = "Mega Lines";

            public const string GOOD = "Clever!";
            public const string GREAT = "Witty!";
            public const string AWESOME = "Awesome!";
            public const string FANTASTIC = "Fantastic!";
            public const string OUTSTANDING = "Outstanding!";
            /// <summary>
            /// Ends with a space so that text appended to it stays separated; for example, adding
            /// x3 reads Relentless x3.
            /// </summary>
            public const string MUL_TIMES = "Relentless ";
        }
        /// <summary>
        /// Game-over prompt and button labels; WatchVideoAds breaks onto two lines at \n.
        /// </summary>
        public static class GameOver
        {
            public const string WatchVideoAds = "Watch a video\nto continue?";
            public const string GoodJob = "Great job!";
            public const string KeepPlaying = "Keep playing!";

            public const string Replay = "REPLAY";
            public const string Yes = "YES";
        }
        /// <summary>
        /// General gameplay messages, including the restart confirmation with its OK and CANCEL
        /// buttons.
        /// </summary>
        public static class GamePlay
        {
            public const string CheckConnection = "Check internet connection and try again.";
            public const string NoAdsToShow = "No ads to show, please try later.";

            public const string LoginGameCenter = "Game Center Unavailable \n Player is not signed in.";

            public const string ConfirmPause = "Restart game will reset the current progress. Do you want to continue?";
            public const string PauseOk = "OK";
            public const string PauseCancel = "CANCEL";

            public const string QuitGame = "Do you want to quit game?";

            public const string WarningCantBack = "You can't back on this screen";
        }
        /// <summary>
        /// Rule pages 1 to 10 of the guide. Page 10 alone covers advanced mode, with diagonal
        /// matches and a 6x6 board.
        /// </summary>
        public static class GuideContent
        {
            public const string Title = "Rules";

            public const string ContentPage1 = "In yer turn, place all Gems on yer side on the board. Mind the arrow for Wind's direction.";

            public const string ContentPage2 = "The Wind start its turn by blowing Gems away according to the direction ye see on the flag.";

            public const string ContentPage3 = "Get 3 or more gems of the same color in a row or column to make a match";

            public const string ContentPage4 = "Finally, before new round starts, the Wind changes it's direction, randomly. Again, the flag will help ye know which one.";

            public const string ContentPage5 = "If the adjacent cell is not empty, top Gem can't be moved.";

            public const string ContentPage6 = "The more lines and colors ye match at the same time, the more score boost ye get.";

            public const string ContentPage7 = "Plan for continuous matches, huge score boost is guaranteed.";

            public const string ContentPage8 = "Match 5 gems or more in a line to create a magic star gem.";

            public const string ContentPage9 = "Magic star gem can match with any others.";

            public const string ContentPage10 = "ADVANCE MODE SPECIAL RULE \n Gems can be matched in diagonal line \n Board now has 6x6 cells.";
        }
        /// <summary>
        /// LockAdvanced takes the score still needed as {0}; for example, 350 gives Get 350 more
        /// score in Classic Mode to unlock Advanced Mode!
        /// </summary>
        public static class Home
        {
            public const string AnimationUnlockAdvanced = "<color=orange>Advanced Mode </color>unlocked!\nLet's try!";
            public const string LockAdvanced = "Get {0} more score in Classic Mode to unlock Advanced Mode!";
            public const string RestoreSuccess = "Restore transaction success!";
            public const string RestoreFailed = "Restore transaction failed!";
            public const string Restore_Not_Init = "Products is not init. \n Please wait a few seconds.";
        }

        public static class Leaderboard
        {
            public const string Classic = "Classic";
            public const string Advanced = "Advanced";
            public const string Achievement = "Achievements";
            public const string Warning = "You have to login Google Play services first!";
        }
        /// <summary>
        /// The 40-character minimum appears as text in both MinChar and HintFeedback, so the two
        /// must be changed together.
        /// </summary>
        public static class Rating
        {
            public const string RateForUs = "How much do you enjoy WindPi?";
            public const string WeSoHappy = "We are so happy!";
            public const string RateUsOnStore = "Please rate us on store!";
            public const string MailWrong = "Email is invalid.";
            public const string MinChar = "Feedback should be more than 40 characters";

            public const string HintMail = "Email";
            public const string HintFeedback = "Feedback should be contain at least 40 characters";
            public const string Send = "Send";
        }
        /// <summary>
        /// Repeats Booster texts: Content equals NoBoosterLeft, BuyMore equals BuyMore3 and
        /// WatchVideo equals Booster.WatchVideo, while NoMore puts the once-per-game rule in a
        /// different word order.
        /// </summary>
        public static class Undo
        {
            public const string Content = "No Booster Left";
            public const string BuyMore = "GET 3";
            public const string WatchVideo = "Watch Video";
            public const string NoMore = "You can only refill this booster once every game.";
        }
    }
}
