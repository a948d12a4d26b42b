/*
 * Plays a classic game through scripted clicks, drags, taps and waits, then checks the four
 * boosters by reading the rendered screen text, the log, the logic fields and PlayerPrefs. The
 * tests cover the locked state and unlocking by score or by purchase, what each booster does to
 * the board, the per-game refill order, and how unused uses become points at game over. Each test
 * builds its own session through Classic, seeding prefs that mark boosters as unlocked, and
 * disposes it at the end. Logic fields are changed inside Engine.Invoke, while Set writes gems
 * straight into cells and slots before the next scripted step.
 */
using System.Linq;
using MisaVan;
using OnePF;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// The four boosters: locked until their score, their uses, their refills.
    /// </summary>
    public class BoosterTests
    {
        /// <summary>
        /// Builds a session from Play.Returning with the given prefs, each a key and an int value.
        /// It then presses the classic-mode button and waits two seconds so every test starts on
        /// the board. The caller owns the returned Play and must dispose it.
        /// </summary>
        private static Play Classic(params (string, int)[] prefs)
        {
            Play play = Play.Returning(prefs);
            play.Do("click BtnPlayClassic", "wait 2");
            return play;
        }

        [Fact]
        public void LockedBoosterIsRefusedByTheStoreAndUnlocksAtItsScore()
        {
            // No unlock prefs are passed here, so the change-of-wind booster starts locked and the
            // lock panel shows its 500-point price.
            using (Play play = Classic())
            {
                play.Do("click ChangeWind/BtnLock");
                Assert.Contains("TxtPointsUnlock \"Unlock: 500 points\"", play.Screen());
                // The store refuses a purchase that was not paid. The test checks that this leaves
                // the booster locked and removes the loading panel instead of leaving it up.
                play.Do("click ChangeWind/BtnUnlockHelpIAP");
                Assert.Contains("purchaseFailedEvent: The purchase was not paid", play.Log());
                Assert.False(play.Logic.IsUnlockBoosterChangeDirection);
                Assert.DoesNotContain("PanelLoading", play.Screen());
                play.Do("click ChangeWind/BtnCancelBuy");

                // A score of 490 puts the player 10 points short of the 500 on the lock. The test
                // relies on the line cleared by the next drags to carry the score past it.
                Engine.Invoke(() =>
                {
                    play.Logic.CurrentDirection = Direction.DOWN;
                    play.Logic.Score = 490;
                });
                // Two ITEM1 gems on row 4, plus the ITEM1 from slot 1 dropped at column 2, make
                // three in a row. Slot 2 is then spent elsewhere.
                Set(play.Cell(4, 0), ItemType.ITEM1);
                Set(play.Cell(4, 1), ItemType.ITEM1);
                Set(play.Slot(1), ItemType.ITEM1);
                Set(play.Slot(2), ItemType.ITEM2);
                play.Do("drag 1 4 2", "drag 2 0 0", "wait 2.5");
                // The unlock plays in stages, and each wait matches one of them in order: the
                // animation after 2.5 s, the lock image 2 s later, and the final state 4 s after
                // that.
                Assert.Contains("AnimationUnlock (animation animation)", play.Screen());
                play.Do("wait 2");
                Assert.Contains("ImgLock <Lock>", play.Screen());
                play.Do("wait 4");
                string after = play.Screen("ChangeWind");

                // An unlock by score grants three uses, hides the lock button and persists
                // UnlockChangeDirection as 1.
                Assert.Contains("TimeUseHelp \"3\"", after);
                Assert.Contains("BtnLock (inactive)", after);
                Assert.Equal(1, PlayerPrefs.GetInt("UnlockChangeDirection"));
            }
        }

        [Fact]
        public void GrantedUnlockPurchaseUnlocksForGood()
        {
            using (Play play = Classic())
            {
                // Unlike the refusal above, the next purchase is approved. The unlock then takes
                // effect within 0.1 s, is saved to prefs and comes with three uses.
                OpenIAB.ApproveNextPurchaseForTest();
                play.Do("click MagicStar/BtnLock", "click MagicStar/BtnUnlockHelpIAP", "wait 0.1");

                Assert.True(play.Logic.IsUnlockBoosterRainbow);
                Assert.Equal(1, PlayerPrefs.GetInt("UnlockRainbow"));
                Assert.Contains("TimeUseHelp \"3\"", play.Screen("MagicStar"));
            }
        }

        [Fact]
        public void ChangeOfWindSetsTheChosenWind()
        {
            using (Play play = Classic(("UnlockChangeDirection", 1)))
            {
                // With the wind already DOWN, the chooser shows the Down button as off and Left as
                // a plain button, so the current wind cannot be picked again.
                Engine.Invoke(() => play.Logic.CurrentDirection = Direction.DOWN);
                play.Do("wait 1.5", "click BtnChangeDirection");
                string panel = play.Screen("PanelChooseDirection");
                Assert.Contains("BtnDown [button] (off)", panel);
                Assert.Contains("BtnLeft [button]\n", panel);

                // Choosing Left spends one of the three uses, leaving 2, and shows the left flag.
                play.Do("click BtnLeft", "wait 1.5");
                Assert.Equal(Direction.LEFT, play.Logic.CurrentDirection);
                Assert.Contains("flag left", play.Screen());
                Assert.DoesNotContain("PanelChooseDirection", play.Screen());
                Assert.Equal(2, play.Logic.TimeHelpChangeDirection);

                // Closing the chooser with its X button or by clicking the panel itself spends
                // nothing, so the count stays at 2 after both attempts.
                play.Do("click BtnChangeDirection", "click PanelChooseDirection/BtnX", "wait 0.5");
                Assert.DoesNotContain("PanelChooseDirection", play.Screen());
                play.Do("click BtnChangeDirection", "click PanelChooseDirection", "wait 0.5");
                Assert.DoesNotContain("PanelChooseDirection", play.Screen());
                Assert.Equal(2, play.Logic.TimeHelpChangeDirection);
            }
        }

        [Fact]
        public void VolcanoSwapsTheGemsOfATappedCell()
        {
            using (Play play = Classic(("UnlockSwitchItems", 1)))
            {
                // Cell 1,1 holds two gems, ITEM1 in Items[0] and ITEM2 in Items[1]. Cell 2,2 holds
                // one gem, so only 1,1 is highlighted as a target.
                Set(play.Cell(1, 1), ItemType.ITEM1, ItemType.ITEM2);
                Set(play.Cell(2, 2), ItemType.ITEM1);
                play.Do("click BtnSwitchItems");
                Assert.Contains("highlighted: 1,1\n", play.Screen());
                // Tapping a single-gem cell is expected to leave it unchanged and keep the booster
                // waiting for a valid tap.
                play.Do("tap 2 2");
                Assert.Equal(ItemType.ITEM1, play.Cell(2, 2).Items[0].Type);
                play.Do("tap 1 1", "wait 1");

                // The tap reverses the stack order of 1,1 and spends one use, so 3 becomes 2.
                Assert.Equal(ItemType.ITEM2, play.Cell(1, 1).Items[0].Type);
                Assert.Equal(ItemType.ITEM1, play.Cell(1, 1).Items[1].Type);
                Assert.Equal(2, play.Logic.TimeHelpSwitchItems);

                // Clicking the panel cancels the booster: the highlight goes away, and the later
                // tap on 1,1 no longer swaps it back.
                play.Do("click BtnSwitchItems", "click PanelSwitchItems");
                Assert.DoesNotContain("highlighted", play.Screen());
                play.Do("tap 1 1", "wait 1");
                Assert.Equal(ItemType.ITEM2, play.Cell(1, 1).Items[0].Type);
            }
        }

        [Fact]
        public void SeagullTakesTheTopGem()
        {
            using (Play play = Classic(("UnlockDestroyItems", 1)))
            {
                // Cell 1,1 stacks ITEM2 on top of ITEM1, and cell 3,3 holds a single ITEM2.
                Set(play.Cell(1, 1), ItemType.ITEM1, ItemType.ITEM2);
                Set(play.Cell(3, 3), ItemType.ITEM2);
                play.Do("click BtnDestroyItem", "tap 1 1", "wait 0.5");
                Assert.Contains("the bird is flying", play.Screen());
                play.Do("wait 3");
                // The bird removes only the top gem, Items[1], and leaves ITEM1 at the bottom.
                Assert.Equal(ItemType.ITEM1, play.Cell(1, 1).Items[0].Type);
                Assert.Equal(ItemType.NONE, play.Cell(1, 1).Items[1].Type);

                // On a single-gem cell the same booster empties the cell. The two uses leave 1 of
                // 3.
                play.Do("click BtnDestroyItem", "tap 3 3", "wait 3.5");
                Assert.Equal(ItemType.NONE, play.Cell(3, 3).Items[0].Type);
                Assert.Equal(1, play.Logic.TimeHelpRemoveItem);
            }
        }

        [Fact]
        public void MagicStarTurnsTheGemAndThreeOfItsColourIntoStars()
        {
            using (Play play = Classic(("UnlockRainbow", 1)))
            {
                // Five ITEM1 gems sit at the four corners and the centre, and one ITEM2 gem sits
                // at 1,3.
                foreach ((int row, int col) in new[] { (0, 0), (0, 4), (2, 2), (4, 0), (4, 4) })
                {
                    Set(play.Cell(row, col), ItemType.ITEM1);
                }
                Set(play.Cell(1, 3), ItemType.ITEM2);
                play.Do("click BtnHelpRainbow", "tap 2 2", "wait 1");
                Block[] cells = ScreenCells(play);

                // Tapping the centre turns it and three other ITEM1 gems into FULL_ITEM, four of
                // the 25 cells in all. One ITEM1 gem and the ITEM2 gem stay as they were, and one
                // use is spent, leaving 2.
                Assert.Equal(ItemType.FULL_ITEM, play.Cell(2, 2).Items[0].Type);
                Assert.Equal(4, cells.Count(c => c.Items[0].Type == ItemType.FULL_ITEM));
                Assert.Equal(ItemType.ITEM2, play.Cell(1, 3).Items[0].Type);
                Assert.Equal(2, play.Logic.TimeHelpRainbow);
            }
        }

        /// <summary>
        /// Maps the indices 0 to 24 to rows and columns of a five-by-five board. For example, 13
        /// gives row 13/5 = 2 and column 13%5 = 3. Only Items[0] of each cell is checked by the
        /// caller.
        /// </summary>
        private static Block[] ScreenCells(Play play)
        {
            return Enumerable.Range(0, 25).Select(i => play.Cell(i / 5, i % 5)).ToArray();
        }

        [Fact]
        public void BoosterPanelsSayTheBoardMustNotBeEmpty()
        {
            // All three tap-target boosters are unlocked on an empty board. Each panel must show
            // the empty-board notice and is closed with its own X before the next button is tried.
            using (Play play = Classic(("UnlockSwitchItems", 1), ("UnlockDestroyItems", 1), ("UnlockRainbow", 1)))
            {
                foreach ((string button, string panel) in new[] { ("BtnSwitchItems", "PanelSwitchItems"), ("BtnDestroyItem", "PanelDestroyItems"), ("BtnHelpRainbow", "PanelHelpRainbow") })
                {
                    play.Do("click " + button);
                    Assert.Contains("TxtDesEmptyBoard \"The board must not be empty\"", play.Screen(panel));
                    play.Do("click " + panel + "/BtnX");
                }
            }
        }

        [Fact]
        public void RefillsGoVideoThenPurchaseThenNothing()
        {
            using (Play play = Classic(("UnlockSwitchItems", 1)))
            {
                // The first refill offers only the video, with the purchase button inactive. The
                // video restores three uses and records WATCH_VIDEO as the step reached.
                Engine.Invoke(() => play.Logic.TimeHelpSwitchItems = 0);
                play.Do("click Volcano/BtnPlusHelp");
                string first = play.Screen("Volcano/PanelBuyTimeUse");
                Assert.Contains("BtnBuyMoreAds [button]", first);
                Assert.Contains("BtnBuyMoreIAP (inactive)", first);
                play.Do("click Volcano/BtnBuyMoreAds", "wait 4");
                Assert.Contains("rewarded video open", Engine.Notices);
                Assert.Equal(3, play.Logic.TimeHelpSwitchItems);
                Assert.Equal(StepBuyMoreBooster.WATCH_VIDEO, play.Logic.StepBuyMoreBooster2);

                // The second refill offers only the purchase. An unapproved purchase leaves the
                // count at 0, and an approved one restores 3 and records IAP.
                Engine.Invoke(() => play.Logic.TimeHelpSwitchItems = 0);
                play.Do("click Volcano/BtnPlusHelp");
                string second = play.Screen("Volcano/PanelBuyTimeUse");
                Assert.Contains("BtnBuyMoreAds (inactive)", second);
                Assert.Contains("Your purchased items only available in this current game", second);
                play.Do("click Volcano/BtnBuyMoreIAP", "wait 0.1");
                Assert.Equal(0, play.Logic.TimeHelpSwitchItems);
                OpenIAB.ApproveNextPurchaseForTest();
                play.Do("click Volcano/BtnBuyMoreIAP", "wait 0.1");
                Assert.Equal(3, play.Logic.TimeHelpSwitchItems);
                Assert.Equal(StepBuyMoreBooster.IAP, play.Logic.StepBuyMoreBooster2);

                // After a video and a purchase, a third refill in the same game is refused, and
                // both buy buttons stay unavailable.
                Engine.Invoke(() => play.Logic.TimeHelpSwitchItems = 0);
                play.Do("click Volcano/BtnPlusHelp");
                string last = play.Screen("Volcano/PanelBuyTimeUse");
                Assert.Contains("TxtNoMore \"You can refill this booster only once every game.\"", last);
                Assert.Contains("BtnBuyMoreIAP (inactive)", last);
            }
        }

        [Fact]
        public void UnusedBoostersTurnIntoPointsAtGameOver()
        {
            using (Play play = Classic(("UnlockChangeDirection", 1), ("UnlockRainbow", 1)))
            {
                // The change of wind keeps its starting uses, and the magic star is cut to 1.
                Engine.Invoke(() => play.Logic.TimeHelpRainbow = 1);
                play.FillUp().Do("wait 6", "click BtnPanelCancelOMC", "click BtnReturnHomeOMC", "wait 8");

                // The expected 400 matches 100 points for each of four unused uses: three
                // change-of-wind uses and the one magic-star use set above. The uses are zeroed as
                // they are converted.
                Assert.Equal(400, play.Logic.Score);
                Assert.Equal(0, play.Logic.TimeHelpChangeDirection);
                Assert.Contains("TxtScore \"400\"", play.Screen("PanelGameOver"));
            }
        }
    }
}
