/*
 * Builds the game's two scenes in code and registers their builders with Engine by name. Loading
 * holds the camera, the loading animation's two positions and the analytics manager. GamePlay adds
 * the singleton managers, GameLogic, the board world of sprites and the UI canvas. The builders
 * run in a fixed order, because later ones read references that earlier ones stored on GameLogic
 * and UIManager, such as the slot pieces, the flag, the score panel and the guide. Panels that
 * start hidden are switched off before each builder returns.
 */
using System.Collections.Generic;
using Framework.Analytics;
using MisaVan;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using static Player.SceneKit;

namespace Player
{
    /// <summary>
    /// The game's two scenes, Loading and GamePlay, built as their scene files would build them.
    /// Objects are named after the inspector fields that point at them.
    /// </summary>
    internal static class Scenes
    {
        public static void Register()
        {
            // The builders are stored here, not run; Engine.LoadScene runs the one for the
            // requested name.
            Engine.Scenes["Loading"] = Loading;
            Engine.Scenes["GamePlay"] = GamePlay;
        }

        private static void MainCamera()
        {
            Camera cam = Add<Camera>("Main Camera");
            // An orthographic size of 10 shows 20 world units of height centred on the origin. The
            // camera sits at z = -10, so objects at z = 0 are in front of it.
            cam.orthographicSize = 10;
            cam.transform.position = new Vector3(0, 0, -10);
        }

        private static void Loading()
        {
            MainCamera();
            LoadingScene loading = Add<LoadingScene>("LoadingScene");
            loading.PositionBoat = Obj("Boat", loading.transform).transform;
            loading.PositionIsland = Obj("Island", loading.transform).transform;
            // The boat and island markers are 7 units apart at the same height, in LoadingScene's
            // local units.
            At(loading.PositionBoat, -4, -2);
            At(loading.PositionIsland, 3, -2);
            AnalyticsManager analytics = Add<AnalyticsManager>("AnalyticsManager");
            analytics.SupportedSDKList = new List<AnalyticsSDK> { AnalyticsSDK.Flurry, AnalyticsSDK.Facebook, AnalyticsSDK.Firebase, AnalyticsSDK.Fabric, AnalyticsSDK.AppsFlyer };
        }

        private static void GamePlay()
        {
            MainCamera();
            // Managers come before GameLogic, and World must run before Interface. Interface reads
            // the slot pieces and their parent from GameLogic, as well as the flag that World
            // returns.
            Managers();
            GameLogic logic = Add<GameLogic>("GameLogic");
            Interface(logic, World(logic));
        }

        private static void Managers()
        {
            Add<HashId>("HashId");
            Add<EventBroadcast>("EventBroadcast");
            SoundManager sound = Add<SoundManager>("SoundManager");
            // Two looping sources, one for music and one for waves, are children of the sound
            // manager.
            sound.BGAudioSource = Add<AudioSource>("BGMusic", sound.transform);
            sound.BGAudioSource.loop = true;
            sound.BGAudioSourceWaves = Add<AudioSource>("BGWaves", sound.transform);
            sound.BGAudioSourceWaves.loop = true;
            // Four more sources for sound effects sit on the sound manager's own object, not on
            // children.
            for (int i = 0; i < 4; i++)
            {
                sound.SfxAudioSource.Add(sound.gameObject.AddComponent<AudioSource>());
            }
            sound.SongHomeScreen = Sound("SongHomeScreen", 60);
            sound.SongGamePlay = Sound("SongGamePlay", 60);
            sound.SoundWaves = Sound("SoundWaves", 30);
            // Every public AudioClip field whose name starts with Sfx gets a clip named after the
            // field. SfxEndGame and the fields starting with SfxBooster last 1.5 seconds, and the
            // rest last 0.5.
            foreach (System.Reflection.FieldInfo f in typeof(SoundManager).GetFields())
            {
                if (f.FieldType == typeof(AudioClip) && f.Name.StartsWith("Sfx"))
                {
                    f.SetValue(sound, Sound(f.Name, f.Name == "SfxEndGame" || f.Name.StartsWith("SfxBooster") ? 1.5f : 0.5f));
                }
            }
            // The remaining managers are bare components, each on its own root object named after
            // its type.
            Add<FileManager>("FileManager");
            Add<SceneHandle>("SceneHandle");
            Add<GameCenterManager>("GameCenterManager");
            Add<AdManager>("AdManager");
            Add<IAPManager>("IAPManager");
            Add<NotificationManager>("NotificationManager");
            Add<FirebaseRemote>("FirebaseRemote");
            Add<FacebookManager>("FacebookManager");
            Add<AndroidNotification>("AndroidNotification");
            Add<FirebaseNotification>("FirebaseNotification");
        }

        #region World

        private static RuntimeAnimatorController CellClips()
        {
            // This is the board cell's animator, and None is its idle state. Every clip except
            // None and PutBlock ends with an event set at exactly its length, and that event calls
            // into the cell's components. The two win clips pass 0 or 1 to SetTypeAfterWin.
            // Because each event sits at the clip's end, its callback comes only once the clip has
            // played through.
            return Controller("None",
                Clip("None", 0),
                Clip("PutBlock", 0.3f),
                Clip("Item1Win", 0.5f, Call(0.5f, "SetTypeAfterWin", 0)),
                Clip("Item2Win", 0.5f, Call(0.5f, "SetTypeAfterWin", 1)),
                Clip("SwitchItems", 0.6f, Call(0.6f, "HandleAfterSwitchItems")),
                Clip("RainbowItem0", 0.6f, Call(0.6f, "HandleAfterCreateRainbowItem")),
                Clip("RainbowItem1", 0.6f, Call(0.6f, "HandleAfterCreateRainbowItem")),
                Clip("ItemJumpLeft", 0.5f, Call(0.5f, "HandleAfterWind")),
                Clip("ItemJumpRight", 0.5f, Call(0.5f, "HandleAfterWind")),
                Clip("ItemJumpUp", 0.5f, Call(0.5f, "HandleAfterWind")),
                Clip("ItemJumpDown", 0.5f, Call(0.5f, "HandleAfterWind")));
        }

        /// <summary>
        /// Two gems, the bottom one (Items[0]) below the top one, each with its shadow.
        /// </summary>
        private static Item[] Gems(Transform parent, float gap)
        {
            // Each shadow is made before its gem, so it precedes that gem among the parent's
            // children. With gap 0.15, the bottom gem is at y -0.15 with its shadow at (0.05,
            // -0.2), and the top gem is at 0.15 with its shadow at (0.05, 0.1).
            Item[] items = new Item[2];
            for (int i = 0; i < 2; i++)
            {
                GameObject shadow = Obj("Shadow" + (i + 1), parent);
                At(shadow, 0.05f, (i == 0 ? -gap : gap) - 0.05f);
                items[i] = Add<Item>("Item" + (i + 1), parent);
                // Sorting order 3 for the bottom gem and 6 for the top one draws the top gem over
                // the bottom gem where they overlap; both are above the cell background at order
                // 1.
                items[i].gameObject.AddComponent<SpriteRenderer>().sortingOrder = i == 0 ? 3 : 6;
                At(items[i], 0, i == 0 ? -gap : gap);
                items[i].Shadow = shadow;
                // Each gem gets the whole gem sprite array, which is indexed by ItemType.
                items[i].Sprite = SceneKit.Gems();
            }
            return items;
        }

        private static FlagAnimation World(GameLogic logic)
        {
            // The board root sits one unit above centre; the cell template and the three hint
            // objects are its children.
            logic.Map = Obj("Map");
            At(logic.Map, 0, 1);

            // The board cell: a clone of this (inactive) object per cell.
            GameObject cell = Obj("BlockTemp", logic.Map.transform, false);
            // The template's layer 9 and its 1.6 x 1.6 collider come with every cell; the slot
            // pieces use a taller 1.6 x 2.2 collider.
            cell.layer = 9;
            cell.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 1.6f);
            Animate(cell, CellClips());
            Block block = cell.AddComponent<Block>();
            ShowBGBlock background = cell.AddComponent<ShowBGBlock>();
            background.BGBlock = Add<SpriteRenderer>("BG", cell.transform);
            background.BGBlock.sortingOrder = 1;
            // ShowBGBlock gets two background sprites, light then dark.
            background.ImageBG = Sprites("CellLight", "CellDark");
            block.Items = Gems(cell.transform, 0.15f);
            AnimationBlock animation = cell.AddComponent<AnimationBlock>();
            // The score text starts hidden and carries a DisableObject with TimeDisable 1.
            animation.Score = Add<TextMeshPro>("Score", cell.transform, false);
            animation.Score.gameObject.AddComponent<DisableObject>().TimeDisable = 1;
            cell.AddComponent<ItemsBlockAction>();
            logic.BlockTemp = cell;

            // Rainbow is a root object outside the board, drawn with the StarGlow sprite.
            logic.Rainbow = Obj("Rainbow");
            logic.Rainbow.AddComponent<SpriteRenderer>().sprite = new Sprite("StarGlow");
            logic.Rainbow.AddComponent<DisableObject>().TimeDisable = 1;

            GameObject slots = Obj("InitSlots");
            // The slot row sits 6.3 units below centre, and its pieces are 2.6 units apart at x
            // -2.6, 0 and 2.6.
            At(slots, 0, -6.3f);
            InitSlotManager manager = slots.AddComponent<InitSlotManager>();
            manager.InitSlotScript = new InitSlot[3];
            // BGBlock3 is created inactive at the third slot's x position, 2.6.
            logic.BGBlock3 = Obj("BGBlock3", slots.transform, false);
            At(logic.BGBlock3, 2.6f, 0);
            Block[] pieces = new Block[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Obj("Block" + (i + 1), slots.transform);
                At(go, -2.6f + 2.6f * i, 0);
                go.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 2.2f);
                pieces[i] = go.AddComponent<Block>();
                // Slot gems sit 0.35 from the piece's centre, farther apart than the 0.15 used on
                // board cells.
                pieces[i].Items = Gems(go.transform, 0.35f);
                InitSlot slot = go.AddComponent<InitSlot>();
                // IndexSlotInit runs from 1 to 3, the same numbering that Game.Slot and the drag
                // command use.
                slot.IndexSlotInit = i + 1;
                slot.animator = Animate(go, Controller("None", Clip("None", 0), Clip("InitBlock", 0.3f), Clip("BlockRelax", 1)));
                slot.Item1LayerOrder = pieces[i].Items[0].GetComponent<SpriteRenderer>();
                slot.Item2LayerOrder = pieces[i].Items[1].GetComponent<SpriteRenderer>();
                // Each slot piece carries a Detect child on layer 2 with a 0.3 x 0.3 trigger
                // collider, much smaller than the piece's own collider.
                slot.DetectObj = Add<Detect>("Detect", go.transform);
                slot.DetectObj.gameObject.layer = 2;
                BoxCollider2D sensor = slot.DetectObj.gameObject.AddComponent<BoxCollider2D>();
                sensor.isTrigger = true;
                sensor.size = new Vector2(0.3f, 0.3f);
                // The hint object for slot i+1 is made under the board Map, not under the slot,
                // and it starts hidden.
                slot.DetectObj.ObjHint = Obj("Hint" + (i + 1), logic.Map.transform, false);
                manager.InitSlotScript[i] = slot;
            }
            // Game.Slot reads the pieces back from these three fields.
            logic.Block1 = pieces[0];
            logic.Block2 = pieces[1];
            logic.Block3 = pieces[2];

            // The flag sits 8.2 units above centre, just inside the top edge of the view, which is
            // at y 10.
            FlagAnimation flag = Add<FlagAnimation>("Flag");
            At(flag, 0, 8.2f);
            flag.FlagSpine = flag.gameObject.AddComponent<SkeletonAnimation>();
            flag.gameObject.AddComponent<MeshRenderer>().sortingOrder = 6;
            string[] directions = { "left", "right", "up", "down" };
            // Each of the four directions gets a 1-second animation named after it, plus a
            // 0.667-second transition to every direction including itself, such as left_to_up or
            // left_to_left: 4 + 16 = 20 animations in all.
            foreach (string from in directions)
            {
                flag.FlagSpine.skeletonData.Animations.Add(new Spine.Animation(from, 1));
                foreach (string to in directions)
                {
                    flag.FlagSpine.skeletonData.Animations.Add(new Spine.Animation(from + "_to_" + to, 0.667f));
                }
            }
            flag.particleLeaf = Add<ParticleSystem>("Leaves", flag.transform);
            // These are four empty transforms named after the flag's position fields.
            Fill(flag, flag.transform, "PositionLeftToRight", "PositionRightToLeft", "PositionUpToDown", "PositionDownToUp");

            AnimationNextRound nextRound = Add<AnimationNextRound>("Wind");
            nextRound.animatorDirection = Obj("WindArrow", nextRound.transform, false);
            nextRound.animatorDirection.AddComponent<DisableObject>().TimeDisable = 1;
            nextRound.animtorTopDecor = Obj("TopDecor", nextRound.transform);

            AnimationSwitchItem switchItem = Add<AnimationSwitchItem>("SwitchOverlay");
            switchItem.SpriteItem = SceneKit.Gems();
            switchItem.ImgItem1 = Add<SpriteRenderer>("ImgItem1", switchItem.transform);
            switchItem.ImgItem2 = Add<SpriteRenderer>("ImgItem2", switchItem.transform);
            // The overlay's single SwitchItems clip lasts 0.6 seconds and fires three events in
            // order, so the layer change and its reset both happen before HandleAfterAnimation at
            // the end.
            switchItem.AnimatorSwitchItems = Animate(switchItem.gameObject, Controller("None", Clip("None", 0),
                Clip("SwitchItems", 0.6f, Call(0.2f, "SetLayerItem1HigherItem2"), Call(0.4f, "ResetLayer"), Call(0.6f, "HandleAfterAnimation"))));

            Bird bird = Add<Bird>("Bird");
            bird.BirdObj = Obj("BirdObj", bird.transform);
            bird.BirdAnimation = bird.BirdObj.AddComponent<SkeletonAnimation>();
            // The bird's one Spine animation lasts 2.5 seconds and raises a catch event 1.2
            // seconds in.
            bird.BirdAnimation.skeletonData = Skeleton(Anim("animation", 2.5f, (1.2f, "catch")));
            bird.SpriteItems = SceneKit.Gems();
            // ImgGem is a child of BirdObj, so it moves with the bird.
            bird.ImgGem = Add<SpriteRenderer>("ImgGem", bird.BirdObj.transform);
            // The flag is returned so that the tutorial can take its MeshRenderer and parent its
            // arrow to it.
            return flag;
        }

        #endregion

        #region Interface

        private static void Interface(GameLogic logic, FlagAnimation flag)
        {
            RectTransform canvas = (RectTransform)Ui("Canvas").transform;
            // The canvas is 1080 x 1920, the same as the default screen size in Game and Program.
            canvas.sizeDelta = new Vector2(1080, 1920);
            UIManager ui = canvas.gameObject.AddComponent<UIManager>();
            // These helpers are made with new rather than added to an object, so they have no
            // object of their own; the builders below fill in their fields.
            ui.UIHome = new UIHome();
            ui.UIGamePlay = new UIGamePlay();
            ui.UIGameOver = new UIGameOver();
            ui.UISetting = new UISetting();
            ui.UIRateForUs = new UIRateForUs();
            ui.UINotification = new UINotification();
            ui.UIBuyUndo = new UIBuyUndo();
            ui.UIShowContentScore = new UIShowContentScore();
            ui.UIUnlockBoosterByScore = new UIUnlockBoosterByScore();
            ui.UIHelpChangeDirection = new UIHelpChangeDirection();
            ui.UIHelpSwithItems = new UIHelpSwitchItems();
            ui.UIHelpRemoveItem = new UIHelpRemoveItem();
            ui.UIHelpRainbow = new UIHelpRainbow();

            Transform home = Ui("PanelHome", canvas).transform;
            // The home panel starts active and the gameplay panel inactive, and UIHome refers to
            // both.
            Transform play = Ui("PanelGamePlay", canvas, false).transform;
            ui.UIHome.PanelHome = home.gameObject;
            ui.UIHome.PanelGamePlay = play.gameObject;

            // The order matters. Boosters reads the score panel's animator from GamePlayPanel.
            // HomePanel reads ui.UIGameCenter, which Leaderboard sets. Guide reads the guide
            // button and its particle from GamePlayPanel. TutorialPanels reads ui.UIGuide, which
            // Guide sets.
            GamePlayPanel(ui, logic, play);
            Boosters(ui, play);
            Leaderboard(ui, canvas);
            HomePanel(ui, home, canvas);
            Guide(ui, logic, canvas);
            GameOver(ui, canvas);
            Popups(ui, canvas);
            Tutorial tutorial = TutorialPanels(ui, logic, flag, canvas);

            ZoomInOut zoom = Add<ZoomInOut>("ZoomInOut", canvas);
            zoom.MaskObj = Obj("MaskObj", zoom.transform, false);
            zoom.FullScreen = Obj("FullScreen", zoom.transform, false);
            // The zoom animator starts disabled; its single 1-second clip calls ChangeScreen
            // halfway through and ZoomInOutEnd at the end.
            zoom.AnimatorZoomInOut = Animate(zoom.gameObject, Controller("ZoomInOut", Clip("ZoomInOut", 1, Call(0.5f, "ChangeScreen"), Call(1, "ZoomInOutEnd"))));
            zoom.AnimatorZoomInOut.enabled = false;

            SetRatioIphoneX ratio = Add<SetRatioIphoneX>("SetRatioIphoneX", canvas);
            ratio.ImgPauseTop = new Sprite("PauseTop");
            // InitSlotPosition is the InitSlots object, the parent of all three slot pieces.
            ratio.InitSlotPosition = logic.Block1.transform.parent;
            ratio.ButtonPause = ui.UIGamePlay.BtnPauseGame.gameObject;
            ratio.PanelGuide = ui.UIGamePlay.PanelGuide;
            // These are the five tutorial steps, in order, from the Tutorial component built
            // above.
            ratio.StepTutorial = new[] { tutorial.Step1, tutorial.Step2, tutorial.Step3, tutorial.Step4, tutorial.Step5 };
            // Treasure is made under the gameplay panel, not under this object.
            Fill(ratio, play, "Treasure");
            ratio.BtnGamePlay = play.gameObject;
            ratio.Leaderboard = ui.UIHome.BtnShowLeaderboard.gameObject;
        }

        private static void GamePlayPanel(UIManager ui, GameLogic logic, Transform play)
        {
            UIGamePlay g = ui.UIGamePlay;
            GameObject score = Ui("PanelScore", play);
            // The score panel's animator is kept on UIGamePlay, and Boosters later points every
            // booster's PositionPanelScore at this same object.
            g.AnimatorPanelScore = Animate(score, Controller("None", Clip("None", 0), Clip("ScoreCount", 0.5f)));
            Fill(g, score.transform, "TxtScore", "TransformHighestScore", "PositionCenter", "ParticleFirework");
            // TxtHighestScore goes inside TransformHighestScore, which sits 300 units right of the
            // panel's centre.
            Fill(g, g.TransformHighestScore, "TxtHighestScore");
            At(g.TransformHighestScore, 300, 0);
            // ParticleFirework is a GameObject field, so its art is added here as an Image and the
            // object is then hidden.
            g.ParticleFirework.AddComponent<Image>().sprite = new Sprite("Fireworks");
            g.ParticleFirework.SetActive(false);
            g.ObjectShowScoreBonus = Ui("ObjectShowScoreBonus", score.transform, false);
            // The +100 text is a fixed child of the hidden bonus object, which has a DisableObject
            // with TimeDisable 1.
            Txt("TxtBonus", g.ObjectShowScoreBonus.transform, "+100");
            g.ObjectShowScoreBonus.AddComponent<DisableObject>().TimeDisable = 1;
            g.AnimationGotHighScore = Graphic("AnimationGotHighScore", play, false, Anim("animation", 2));

            // The buttons and the three slot position transforms go directly under the gameplay
            // panel.
            Fill(g, play, "BtnPauseGame", "BtnGuide", "BtnUndo", "PositionInitSlot1", "PositionInitSlot2", "PositionInitSlot3");
            g.BtnPauseGame.gameObject.AddComponent<Image>();
            // Guide later fetches this looping Sparkle animator from the guide button with
            // GetComponent<Animator>.
            Animate(g.BtnGuide.gameObject, Controller("Sparkle", Loop("Sparkle", 1)));
            Fill(g, g.BtnGuide.transform, "ParticleGuide");
            g.ParticleGuide.AddComponent<Image>().sprite = new Sprite("Sparkles");
            Fill(g, g.BtnUndo.transform, "TxtTimeUndo", "BtnBuyMoreUndo");
            g.BtnBuyMoreUndo.AddComponent<Image>().sprite = new Sprite("BuyMore");
            // The undo button starts hidden, with its timer text and buy-more button inside it.
            g.BtnUndo.gameObject.SetActive(false);

            GameObject content = Ui("ContentScore", play);
            UIShowContentScore s = ui.UIShowContentScore;
            Fill(s, content.transform, "TxtMultiGemColor", "TxtMultiLines", "TxtMultiTimes");
            // The three combo texts start hidden, each with a DisableObject of TimeDisable 2.
            foreach (TextMeshProUGUI t in new[] { s.TxtMultiGemColor, s.TxtMultiLines, s.TxtMultiTimes })
            {
                t.gameObject.AddComponent<DisableObject>().TimeDisable = 2;
                t.gameObject.SetActive(false);
            }
            s.AnimationCongrate = Graphic("AnimationCongrate", content.transform, false, Anim("it", 1.5f), Anim("vua", 1.5f), Anim("nhieu", 1.5f));
        }

        /// <summary>
        /// The four booster buttons with their lock, plus and count, and each one's buy panel and
        /// its board-choice panel.
        /// </summary>
        private static void Boosters(UIManager ui, Transform play)
        {
            // helps and names run in parallel: the UI helper at index i gets the bar and the art
            // named names[i].
            UIBuyHelp[] helps = { ui.UIHelpChangeDirection, ui.UIHelpSwithItems, ui.UIHelpRemoveItem, ui.UIHelpRainbow };
            string[] names = { "ChangeWind", "Volcano", "Seagull", "MagicStar" };
            ui.UIGamePlay.AnimatorPlusBtn = new Animator[4];
            UIUnlockBoosterByScore unlock = ui.UIUnlockBoosterByScore;
            for (int i = 0; i < 4; i++)
            {
                UIBuyHelp h = helps[i];
                Transform bar = Ui(names[i], play).transform;
                // The bars are 260 units apart at y -800: x is -390, -130, 130 and 390 for i = 0
                // to 3.
                At(bar, -390 + 260 * i, -800);
                // The fields for each helper's own button and choice panel differ, so the concrete
                // type decides which names to fill; the wind panel also gets four direction
                // buttons.
                switch (h)
                {
                    case UIHelpChangeDirection d:
                        Fill(d, bar, "BtnChangeDirection", "PanelChooseDirection");
                        ChoicePanel(d, d.PanelChooseDirection, "BtnLeft", "BtnRight", "BtnUp", "BtnDown", "BtnX");
                        // Each direction clip and the cancel clip ends with Hide at its own
                        // length, so the panel goes inactive as the clip finishes: after 1 second
                        // for a direction and 0.3 seconds for a cancel.
                        d.AnimatorChangeDirection = Animate(d.PanelChooseDirection, Controller("None", Clip("None", 0),
                            Clip("Left", 1, Hide(1)), Clip("Right", 1, Hide(1)), Clip("Up", 1, Hide(1)), Clip("Down", 1, Hide(1)), Clip("CancelHelpDirection", 0.3f, Hide(0.3f))));
                        break;
                    case UIHelpSwitchItems w:
                        Fill(w, bar, "BtnSwitchItems", "PanelSwitchItems");
                        ChoicePanel(w, w.PanelSwitchItems, "BtnX");
                        break;
                    case UIHelpRemoveItem r:
                        Fill(r, bar, "BtnDestroyItem", "PanelDestroyItems");
                        ChoicePanel(r, r.PanelDestroyItems, "BtnX");
                        break;
                    case UIHelpRainbow m:
                        Fill(m, bar, "BtnHelpRainbow", "PanelHelpRainbow");
                        ChoicePanel(m, m.PanelHelpRainbow, "BtnX");
                        break;
                }
                // These fields are common to all booster helpers and are made under each bar.
                Fill(h, bar, "BGTimeUseHelp", "BtnPlusHelp", "BtnLock", "PanelBonusGameOver", "ParticleBonusScore", "PanelBuyTimeUse");
                Fill(h, h.BGTimeUseHelp.transform, "TimeUseHelp");
                // AnimatorPlusBtn[i] follows the same index as helps and names.
                ui.UIGamePlay.AnimatorPlusBtn[i] = Animate(h.BtnPlusHelp.gameObject, Controller("None", Clip("None", 0), Clip("PlusHelp", 1)));
                h.BtnPlusHelp.gameObject.SetActive(false);
                Fill(h, h.PanelBonusGameOver.transform, "ObjectImgBooster");
                h.ObjectImgBooster.AddComponent<Image>().sprite = new Sprite(names[i]);
                h.ObjectImgBooster.SetActive(false);
                // All four boosters share the one score panel transform.
                h.PositionPanelScore = ui.UIGamePlay.AnimatorPanelScore.transform;

                Transform panel = h.PanelBuyTimeUse.transform;
                // The buy panel holds the texts and the three purchase buttons; the buttons' own
                // texts go inside them on the next lines.
                Fill(h, panel, "TxtTitle", "TxtDescription", "TxtDesUnlock", "TxtDesBonusBooster", "TxtPointsUnlock", "BtnUnlockHelpIAP", "BtnBuyMoreAds", "BtnBuyMoreIAP", "TxtNoMore", "BtnCancelBuy");
                Fill(h, h.BtnUnlockHelpIAP.transform, "TxtUnlockNow", "TxtCostUnlock");
                Fill(h, h.BtnBuyMoreAds.transform, "TxtWatchVideo", "TxtNumberBoosterWatchVideo");
                Fill(h, h.BtnBuyMoreIAP.transform, "TxtNumberBoosterIAP", "TxtCostBuyMore");
                h.PanelBuyTimeUse.SetActive(false);

                Transform exactly = Ui("positionBoosterExactly" + (i + 1), bar).transform;
                // GetField without binding flags finds only public fields. The loop index picks
                // the field by name, so i = 2 sets positionBoosterExactly3.
                typeof(UIUnlockBoosterByScore).GetField("positionBoosterExactly" + (i + 1)).SetValue(unlock, exactly);
            }

            // The unlock overlay is a hidden Image over the gameplay panel.
            unlock.PanelUnlockBooster = Add<Image>("PanelUnlockBooster", play, false);
            Transform overlay = unlock.PanelUnlockBooster.transform;
            Fill(unlock, overlay, "positionBoosterSpine1", "positionBoosterSpine2", "positionBoosterSpine3", "positionBoosterSpine4", "ImgLock", "ImgBooster1", "ImgBooster2", "ImgBooster3", "ImgBooster4");
            GameObject[] flying = { unlock.ImgLock, unlock.ImgBooster1, unlock.ImgBooster2, unlock.ImgBooster3, unlock.ImgBooster4 };
            // art lines up with flying: the lock first, then the four booster arts in bar order.
            string[] art = { "Lock", names[0], names[1], names[2], names[3] };
            for (int i = 0; i < flying.Length; i++)
            {
                flying[i].AddComponent<Image>().sprite = new Sprite(art[i]);
                flying[i].SetActive(false);
            }
            unlock.AnimationUnlock = Graphic("AnimationUnlock", overlay, false, Anim("animation", 1.5f));
            // Both Spine graphics start hidden, and AnimationShowBooster holds four animations.
            unlock.AnimationShowBooster = Graphic("AnimationShowBooster", overlay, false, Anim("animation", 1.5f), Anim("volcano", 1.5f), Anim("seagulls", 1.5f), Anim("magicstar", 1.5f));
        }

        /// <summary>
        /// The panel that asks for a board cell or a wind: its backdrop is a button that cancels.
        /// </summary>
        private static void ChoicePanel(UIBuyHelp help, GameObject panel, params string[] buttons)
        {
            // The panel itself gets an Image and a Button, so its whole area is clickable. Fill
            // then sets fields on the helper passed in, so every button name must exist as a field
            // on that helper's type.
            panel.AddComponent<Image>();
            panel.AddComponent<Button>();
            Fill(help, panel.transform, buttons);
            Fill(help, panel.transform, "PanelIgnoreClick", "TxtDesEmptyBoard");
            panel.SetActive(false);
        }

        private static void HomePanel(UIManager ui, Transform home, RectTransform canvas)
        {
            UIHome h = ui.UIHome;
            Fill(h, home, "TxtHighestScore", "BtnPlayClassic", "BtnPlayAdventure", "BtnLockAdvanced", "BtnShowLeaderboard", "AnimationUnlockAdvanced", "PanelLockAdvancedMode");
            // The adventure button gets a Canvas of its own.
            h.BtnPlayAdventure.gameObject.AddComponent<Canvas>();
            Fill(h, h.AnimationUnlockAdvanced.transform, "TxtAnimationUnLockAdvanced");
            Fill(h, h.PanelLockAdvancedMode.transform, "TxtContentLockAdvance", "BtnXLockAdvanced");
            Off(h.AnimationUnlockAdvanced, h.PanelLockAdvancedMode);
            // This reads ui.UIGameCenter, which Leaderboard sets, so HomePanel has to run after
            // Leaderboard.
            h.UILeaderboardScript = ui.UIGameCenter;

            UISetting s = ui.UISetting;
            Fill(s, home, "BtnSetting", "PanelSetting");
            Fill(s, s.PanelSetting.transform, "BtnSettingMusic", "BtnSettingSfx", "BtnWatchVideoStory", "BtnX");
            Fill(s, s.BtnSettingMusic.transform, "ImgMusic");
            Fill(s, s.BtnSettingSfx.transform, "ImgSfx");
            // In both pairs, index 0 is the off sprite and index 1 the on sprite.
            s.SpriteMusic = Sprites("MusicOff", "MusicOn");
            s.SpriteSfx = Sprites("SoundOff", "SoundOn");
            s.PanelSetting.SetActive(false);
            Fill(ui.UIRateForUs, home, "BtnFeedbackMainMenu");

            VideoStory video = Add<VideoStory>("VideoStory", canvas);
            // VideoStory gets a VideoPlayer and an AudioSource on its own object, and the
            // AudioSource plays a 20-second clip.
            video.videoPlay = video.gameObject.AddComponent<VideoPlayer>();
            video.audioVideo = video.gameObject.AddComponent<AudioSource>();
            video.audioVideo.clip = Sound("StoryVideoSound", 20);
            Fill(video, video.transform, "SizeVideo", "TextureVideo", "BtnSkip");
            video.canvas = canvas;
            // The home screen and the settings both refer to the one VideoStory object.
            h.VideoStory = video.gameObject;
            s.BGVideoStory = video.gameObject;
            s.VideoStoryScript = video;
        }

        private static void Leaderboard(UIManager ui, RectTransform canvas)
        {
            UIGameCenter c = Add<UIGameCenter>("Leaderboard", canvas);
            ui.UIGameCenter = c;
            Fill(c, c.transform, "PanelLeaderboad");
            // Everything in the leaderboard hangs under this panel, which is hidden at the end.
            Transform panel = c.PanelLeaderboad.transform;
            Fill(c, panel, "TxtTitle", "TabLeaderboardClassic", "TabLeaderboardAdvanced", "TabAchievement", "BtnCloseLeaderboard", "LoadingLeaderboard", "ScrollViewLeaderboard", "ScrollViewAchievement", "LeaderboardUser");
            Button[] tabs = { c.TabLeaderboardClassic, c.TabLeaderboardAdvanced, c.TabAchievement };
            // ImgTabs takes each tab's Button.image, and each tab gets a TxtTab text child, both
            // in the order classic, advanced, achievement.
            c.ImgTabs = System.Array.ConvertAll(tabs, t => t.image);
            c.TxtTabs = System.Array.ConvertAll(tabs, t => Txt("TxtTab", t.transform));
            // Tab sprite index 0 is the plain tab and index 1 the chosen one.
            c.SpriteTab = Sprites("Tab", "TabChosen");
            // The player's own row is filled the same way as the list's row template.
            Row(c.LeaderboardUser);

            c.ScrollViewLeaderboardScript = c.ScrollViewLeaderboard.AddComponent<ScrollViewLeaderboard>();
            // The row template is hidden and handed to the scroll view script as RowTemplate.
            ItemLeaderboard template = Add<ItemLeaderboard>("RowTemplate", c.ScrollViewLeaderboard.transform, false);
            Row(template);
            c.ScrollViewLeaderboardScript.RowTemplate = template.gameObject;

            // Seven achievements have 9, 6, 6, 6, 6, 6 and 5 stars, 44 star images in all, and
            // each star starts hidden.
            int[] tiers = { 9, 6, 6, 6, 6, 6, 5 };
            c.ItemAchievement = new ItemAchievement[tiers.Length];
            for (int i = 0; i < tiers.Length; i++)
            {
                ItemAchievement item = Add<ItemAchievement>("Achievement" + (i + 1), c.ScrollViewAchievement.transform);
                Fill(item, item.transform, "TxtDescription", "PercentProcess", "StartScript");
                item.StartScript.listActiveStar = new GameObject[tiers[i]];
                for (int k = 0; k < tiers[i]; k++)
                {
                    item.StartScript.listActiveStar[k] = Add<Image>("Star" + (k + 1), item.StartScript.transform, false).gameObject;
                    item.StartScript.listActiveStar[k].GetComponent<Image>().sprite = new Sprite("Star");
                }
                c.ItemAchievement[i] = item;
            }
            // The loading marker, the achievement list and the whole panel start hidden; the
            // leaderboard scroll view stays active inside the hidden panel.
            Off(c.LoadingLeaderboard, c.ScrollViewAchievement, c.PanelLeaderboad);
        }

        private static void Row(ItemLeaderboard row)
        {
            Fill(row, row.transform, "ImgRank", "TxtRank", "TxtName", "TxtScore", "PositionSpecial", "PositionNormal");
            // Rank sprites by index: 0 gold, 1 silver, 2 bronze, 3 plain.
            row.SpriteRank = Sprites("Gold", "Silver", "Bronze", "Plain");
        }

        private static void Guide(UIManager ui, GameLogic logic, RectTransform canvas)
        {
            // The guide starts hidden and is its own PanelHelp. GamePlayPanel must have run first,
            // since the guide button's animator and particle come from it.
            UIGuide guide = Add<UIGuide>("PanelGuide", canvas, false);
            ui.UIGuide = guide;
            ui.UIGamePlay.PanelGuide = guide.gameObject;
            guide.PanelHelp = guide.gameObject;
            guide.BtnGuideAnimator = ui.UIGamePlay.BtnGuide.GetComponent<Animator>();
            guide.ParticleGuide = ui.UIGamePlay.ParticleGuide;
            RectTransform viewport = (RectTransform)Ui("Viewport", guide.transform).transform;
            // The viewport is one page wide, 900 units, and RectMask2D clips the pages outside it.
            viewport.sizeDelta = new Vector2(900, 1200);
            viewport.gameObject.AddComponent<RectMask2D>();
            Fill(guide, viewport, "TranformGuide");
            Fill(guide, guide.transform, "BtnX", "ImgDescriptionAdvanced", "SpriteBtnAdvanced", "SpriteDescriptionAdvanced");
            // Pointer down and pointer up on the page strip call StartMove and StopMove;
            // Game.Swipe raises exactly these two events, moving the pointer in between. The
            // listeners go to triggers[0] and triggers[1], which are these two entries as long as
            // the trigger held no entries before.
            EventTrigger drag = guide.TranformGuide.gameObject.AddComponent<EventTrigger>();
            drag.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerDown });
            drag.triggers[0].callback.AddListener(guide.StartMove);
            drag.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerUp });
            drag.triggers[1].callback.AddListener(guide.StopMove);
            guide.TxtTitle = new Text[11];
            guide.ImgIndex = new Image[11];
            Transform dots = Ui("Index", guide.transform).transform;
            // Eleven pages sit 900 units apart, one viewport width each, so page 3 is at x 1800.
            // Every page has a title, pages 1 to 10 also get TxtGuide1 to TxtGuide10, and each
            // page has a dot under Index.
            for (int i = 0; i < 11; i++)
            {
                Transform page = Ui("Page" + (i + 1), guide.TranformGuide).transform;
                At(page, 900 * i, 0);
                guide.TxtTitle[i] = Txt("TxtTitle", page);
                if (i < 10)
                {
                    Fill(guide, page, "TxtGuide" + (i + 1));
                }
                guide.ImgIndex[i] = Add<Image>("Dot" + (i + 1), dots);
            }
            // The pages are TranformGuide's only children, so GetChild(10) is Page11, the page
            // without a TxtGuide; the advanced description moves onto it.
            guide.ImgDescriptionAdvanced.transform.SetParent(guide.TranformGuide.GetChild(10), false);
            // Dot index 0 is the plain dot and index 1 marks the current page.
            guide.SpriteIndex = Sprites("Dot", "DotChosen");
        }

        private static void GameOver(UIManager ui, RectTransform canvas)
        {
            UIGameOver o = ui.UIGameOver;
            // Both panels are direct children of the canvas and start hidden.
            Fill(o, canvas, "PanelNoMoves", "PanelGameOver");
            Fill(o, o.PanelNoMoves.transform, "ImgBlur");
            o.ImgBlur.sprite = new Sprite("Blur");
            // AnimationNoSpace is created active but inside the hidden PanelNoMoves, so it shows
            // only when the panel does.
            o.AnimationNoSpace = Graphic("AnimationNoSpace", o.PanelNoMoves.transform, true, Anim("animation", 2));
            Transform panel = o.PanelGameOver.transform;
            Fill(o, panel, "BtnPanelCancelOMC", "TxtStatusGameOver", "TxtScore", "TxtHighScore", "PanelWatchVideo", "BtnReturnHomeOMC", "BtnPlayAgain", "BtnHome", "PanelShareFacebook");
            Fill(o, o.PanelWatchVideo.transform, "TxtWatchVideoOMC", "BtnOneMoreChance");
            Fill(o, o.BtnOneMoreChance.transform, "TxtYes");
            Fill(o, o.BtnPlayAgain.transform, "TxtReplay");
            Fill(o, o.PanelShareFacebook.transform, "BtnShareFacebook");
            // The game-over feedback button belongs to UIRateForUs, like the home-screen one made
            // in HomePanel.
            Fill(ui.UIRateForUs, panel, "BtnFeedbackGameOver");
            Off(o.PanelNoMoves, o.PanelGameOver);
        }

        /// <summary>
        /// The pop-ups over every screen: pause, undo, rating and feedback, notifications, the
        /// loading, connection, info and quit notices.
        /// </summary>
        private static void Popups(UIManager ui, RectTransform canvas)
        {
            UIGamePlay g = ui.UIGamePlay;
            Fill(g, canvas, "PanelGamePause");
            // The pause overlay holds both the pause popup and the reset confirmation; both stay
            // active inside it, and the overlay starts hidden.
            Fill(g, g.PanelGamePause.transform, "PopupPause", "PopupConfirmReset");
            Fill(g, g.PopupPause.transform, "BtnContinue", "BtnResetGame", "BtnReturnHome", "BtnSettingMusic", "BtnSettingSfx");
            g.SpriteMusic = Sprites("MusicOff", "MusicOn");
            g.SpriteSfx = Sprites("SoundOff", "SoundOn");
            Fill(g, g.PopupConfirmReset.transform, "TxtContentResetGame", "BtnConfirmResetGame", "BtnCancelResetGame");
            Fill(g, g.BtnConfirmResetGame.transform, "TxtOkPause");
            Fill(g, g.BtnCancelResetGame.transform, "TxtCancelPause");
            g.PanelGamePause.SetActive(false);

            Fill(g, canvas, "PanelUndo");
            // One undo panel serves both UIGamePlay and UIBuyUndo, and its parts are split between
            // the two by field.
            ui.UIBuyUndo.PanelBuyUndo = g.PanelUndo;
            Fill(ui.UIBuyUndo, g.PanelUndo.transform, "BtnX");
            Fill(g, g.PanelUndo.transform, "PanelBuyMoreUndo", "PanelNoMoreUndo");
            Fill(ui.UIBuyUndo, g.PanelBuyMoreUndo.transform, "TxtContent", "BtnBuyUndo");
            Fill(ui.UIBuyUndo, ui.UIBuyUndo.BtnBuyUndo.transform, "TxtWatchVideo", "TxtBuyMore");
            Fill(ui.UIBuyUndo, g.PanelNoMoreUndo.transform, "TxtNoMore");
            g.PanelUndo.SetActive(false);

            UIRateForUs r = ui.UIRateForUs;
            Fill(r, canvas, "PanelRateForUs");
            Fill(r, r.PanelRateForUs.transform, "PanelRateForUsOnStore", "PanelFeedBack");
            Fill(r, r.PanelRateForUsOnStore.transform, "TxtContent", "Star", "TxtRateUsOnStore", "BtnXRateForUs");
            // Five star buttons sit under Star; SpriteStar index 0 is the empty star and index 1
            // the full one.
            Fill(r, r.Star.transform, "BtnStar1", "BtnStar2", "BtnStar3", "BtnStar4", "BtnStar5");
            r.SpriteStar = Sprites("StarEmpty", "StarFull");
            Fill(r, r.PanelFeedBack.transform, "PanelInputFeedBack", "PanelThanksForFB", "BtnXFeedback");
            Fill(r, r.PanelInputFeedBack.transform, "TxtMail", "TxtHintMail", "TxtFeedback", "TxtHintFeedback", "TxtNotify", "BtnSubmitFeedback");
            Fill(r, r.BtnSubmitFeedback.transform, "TxtSend");
            Txt("TxtThanks", r.PanelThanksForFB.transform, "Thank you for your feedback!");
            // The feedback part, the thanks panel and the rate panel start hidden.
            // PanelRateForUsOnStore stays active inside the hidden rate panel, so it shows with
            // that panel unless it is turned off.
            Off(r.PanelFeedBack, r.PanelThanksForFB, r.PanelRateForUs);

            UINotification n = ui.UINotification;
            Fill(n, canvas, "PanelNotification", "TxtNotify");
            // Fill creates TxtNotify on the canvas, and it is moved into the notification panel at
            // once, keeping its local position.
            n.TxtNotify.transform.SetParent(n.PanelNotification.transform, false);
            Fill(n, n.PanelNotification.transform, "TxtDescription", "BtnAllow", "BtnDontAllow", "BtnX");
            Fill(n, n.BtnAllow.transform, "TxtAllow");
            Fill(n, n.BtnDontAllow.transform, "TxtDontAllow");
            n.PanelNotification.SetActive(false);

            Fill(g, canvas, "PanelLoading", "PanelConnection", "PanelShowInfo", "PanelQuitGame", "PanelCantBack");
            // The loading panel carries a LoadingCheck component and a fixed "Loading..." text.
            g.PanelLoading.AddComponent<LoadingCheck>();
            Txt("TxtLoading", g.PanelLoading.transform, "Loading...");
            Fill(g, g.PanelConnection.transform, "TxtConnection", "BtnXConnection");
            Fill(g, g.PanelShowInfo.transform, "TxtShowInfo", "BtnShowInfo");
            Fill(g, g.PanelQuitGame.transform, "TxtQuitGame", "BtnOkQuitGame", "BtnCancelQuitGame");
            Fill(g, g.BtnOkQuitGame.transform, "TxtOkQuit");
            Fill(g, g.BtnCancelQuitGame.transform, "TxtCancelQuit");
            Fill(g, g.PanelCantBack.transform, "TxtWarningCantBack");
            // The can't-go-back warning has a DisableObject with TimeDisable 2.
            g.PanelCantBack.AddComponent<DisableObject>().TimeDisable = 2;
            // All five notice panels start hidden.
            Off(g.PanelLoading, g.PanelConnection, g.PanelShowInfo, g.PanelQuitGame, g.PanelCantBack);
        }

        private static Tutorial TutorialPanels(UIManager ui, GameLogic logic, FlagAnimation flag, RectTransform canvas)
        {
            Tutorial t = Add<Tutorial>("Tutorial", canvas);
            // There are five step objects, each with its own guide panel or popup and a content
            // text under it.
            Fill(t, t.transform, "Step1", "Step2", "Step3", "Step4", "Step5");
            Fill(t, t.Step1.transform, "Step1PanelGuid", "TransformBox1");
            Fill(t, t.TransformBox1, "Step1TextContent1");
            Fill(t, t.Step2.transform, "PopupStep2");
            Fill(t, t.PopupStep2.transform, "ContentStep2");
            Fill(t, t.Step3.transform, "Step3Panel1Guid", "ContentStep3");
            Fill(t, t.Step4.transform, "Step4PanelGuid", "ContentStep4");
            Fill(t, t.Step5.transform, "Step5PanelGuid", "PopupStep5");
            Fill(t, t.PopupStep5.transform, "ContentStep5");
            // Tap-to-continue texts appear only in steps 1, 4 and 5, in that order.
            t.TapToContinues = new[] { Txt("TxtTapToContinue", t.Step1PanelGuid.transform), Txt("TxtTapToContinue", t.Step4PanelGuid.transform), Txt("TxtTapToContinue", t.Step5PanelGuid.transform) };
            // The tutorial takes the gem renderers of slot pieces 1 and 2, bottom gem first, from
            // the pieces that World created.
            t.Item1Block1 = logic.Block1.Items[0].GetComponent<SpriteRenderer>();
            t.Item2Block1 = logic.Block1.Items[1].GetComponent<SpriteRenderer>();
            t.Item1Block2 = logic.Block2.Items[0].GetComponent<SpriteRenderer>();
            t.Item2Block2 = logic.Block2.Items[1].GetComponent<SpriteRenderer>();
            // The flag's MeshRenderer was added in World.
            t.SpriteFlag = flag.GetComponent<MeshRenderer>();
            t.Arrow = Obj("Arrow", flag.transform, false);
            // The hand object has no parent, so it sits at the scene root, outside the canvas.
            t.HandObject = Obj("HandObject", null, false);
            t.HandObject.AddComponent<SpriteRenderer>().sprite = new Sprite("Hand");
            t.PanelGuide = ui.UIGuide.gameObject;
            // All steps start hidden, and the component is returned so that Interface can list the
            // steps on SetRatioIphoneX.
            Off(t.Step1, t.Step2, t.Step3, t.Step4, t.Step5);
            return t;
        }

        #endregion
    }
}
