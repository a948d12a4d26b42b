/*
 * Gives game code one named method per game event. Each method only passes a fixed EventID and its
 * arguments to EventDispatcher.Broadcast, so the class holds no state and returns nothing.
 * Listeners get the arguments in the order written here, so changing a parameter list means
 * changing every handler of that ID. Several methods send an ID whose name differs from the method
 * name, which matters when searching for handlers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MisaVan
{
    public class EventBroadcast : Singleton<EventBroadcast>
    {
        public void GameOver()
        {
            EventDispatcher.Broadcast(EventID.GameOver);
        }

        public void ShowScore(int score)
        {
            EventDispatcher.Broadcast(EventID.ShowScore, score);
        }

        public void SetupReplaceHighestScore()
        {
            EventDispatcher.Broadcast(EventID.SetupReplaceHighestScore);
        }

        public void ShowHighestScore(int score)
        {
            EventDispatcher.Broadcast(EventID.ShowHighestScore, score);
        }

        public void ShowAnimationDirection(Direction direction)
        {
            // Sends AnimationNextRound, so handlers of that ID are the ones that get this
            // direction.
            EventDispatcher.Broadcast(EventID.AnimationNextRound, direction);
        }

        public void ShowAnimationTopDecor(Direction direction)
        {
            EventDispatcher.Broadcast(EventID.AnimationTopDecor, direction);
        }

        public void ChangeItemsInBlock(List<Cell> listBlocks, BlockAction blockAction)
        {
            // The cell list and the action go out together under ChoosedBlockChangeItems, list
            // first.
            EventDispatcher.Broadcast(EventID.ChoosedBlockChangeItems, listBlocks, blockAction);
        }

        /// <summary>
        /// When no slot is given, -1 is sent as the slot index alongside the flag.
        /// </summary>
        public void SetBlockInitCanClick(bool isCanClick, int indexSlot = -1)
        {
            EventDispatcher.Broadcast(EventID.SetBlockInitCanClick, isCanClick, indexSlot);
        }

        public void ShowScoreContent(string content, ScoreType type, int level)
        {
            // Three arguments go out in the order content, type, level.
            EventDispatcher.Broadcast(EventID.ShowScoreContent, content, type, level);
        }

        /// <summary>
        /// True turns the UI buttons on and false turns them off, though the event ID reads
        /// DisableUIInteract.
        /// </summary>
        public void EnableInteractUI(bool isEnabled)
        {
            // The flag goes out unchanged, with no inversion in this method.
            EventDispatcher.Broadcast(EventID.DisableUIInteract, isEnabled);
        }

        public void CancelChangeItems()
        {
            EventDispatcher.Broadcast(EventID.CancelChangeItems);
        }

        public void ShowAnimtionFlag(Direction direction)
        {
            // Sends ShowAnimationFlag with the direction.
            EventDispatcher.Broadcast(EventID.ShowAnimationFlag, direction);
        }

        public void SetTimeHelpChangeDirection(int timeUse)
        {
            // Each of the four SetTimeHelp methods sends a single use count under its own ID.
            EventDispatcher.Broadcast(EventID.SetTimeHelpChangeDirection, timeUse);
        }

        public void SetTimeHelpSwitchItems(int timeUse)
        {
            EventDispatcher.Broadcast(EventID.SetTimeHelpSwitchItems, timeUse);
        }

        public void SetTimeHelpRemoveItems(int timeUse)
        {
            EventDispatcher.Broadcast(EventID.SetTimeHelpRemoveItems, timeUse);
        }

        public void SetTimeHelpRainbow(int timeUse)
        {
            EventDispatcher.Broadcast(EventID.SetTimeHelpRainbow, timeUse);
        }

        public void ResetGame()
        {
            EventDispatcher.Broadcast(EventID.ResetGame);
        }

        public void ShowNotificationPopup()
        {
            EventDispatcher.Broadcast(EventID.ShowNotificationPopup);
        }

        public void ShowUndoInitSlot(int indexSlot, bool isShow)
        {
            // Slot index first, then the show flag, the reverse of SetBlockInitCanClick's order.
            EventDispatcher.Broadcast(EventID.ShowUndoInitSlot, indexSlot, isShow);
        }
        
        public void ShowRateForUsPopup()
        {
            // Sends ShowPopupRateForUs with no arguments.
            EventDispatcher.Broadcast(EventID.ShowPopupRateForUs);
        }

        public void ShowTypeBGBlock()
        {
            // Sends SetupTypeBGBlock with no arguments.
            EventDispatcher.Broadcast(EventID.SetupTypeBGBlock);
        }

        public void ShowAnimationBirdRemoveItem(Vector3 position, ItemType itemType, Cell cell)
        {
            // Sends world position, item type and cell, in that order.
            EventDispatcher.Broadcast(EventID.ShowAnimationBirdRemoveItem, position, itemType, cell);
        }

        public void ShowAnimationSwitchItems(Vector3 position, ItemType[] itemsType)
        {
            // The whole item-type array goes out as one argument.
            EventDispatcher.Broadcast(EventID.ShowAnimationSwitchItems, position, itemsType);
        }

        public void TutorialNextStep(StepTutorial step)
        {
            EventDispatcher.Broadcast(EventID.TutorialNextStep,step);
        }

        public void TutorialChooseCell(Cell cell)
        {
            EventDispatcher.Broadcast(EventID.TutorialChooseCell, cell);
        }

        public void TutorialGetPositionCellChoose(Vector3 positionBlockChoose)
        {
            EventDispatcher.Broadcast(EventID.TutorialGetPositionCellChoose, positionBlockChoose);
        }

        public void UnlockBooster(BoosterType boosterType)
        {
            EventDispatcher.Broadcast(EventID.UnlockBooster, boosterType);
        }  
        
        public void BuyMoreBooster(BoosterType boosterType, TypeBuyBooster typeBuy)
        {
            // Booster type comes before the purchase type.
            EventDispatcher.Broadcast(EventID.BuyMoreBooster, boosterType, typeBuy);
        }

        public void BuyMoreUndo()
        {
            EventDispatcher.Broadcast(EventID.BuyMoreUndo);
        }

        public void OneMoreChange()
        {
            // Sends OneMoreChance with no arguments.
            EventDispatcher.Broadcast(EventID.OneMoreChance);
        }

        public void UnlockBoosterByScore(BoosterType boosterType)
        {
            EventDispatcher.Broadcast(EventID.UnlockBoosterByScore, boosterType);
        }

        public void FirebaseFetchDataDone()
        {
            EventDispatcher.Broadcast(EventID.FirebaseFetchDataDone);
        }

        public void InternetConnectionFailed()
        {
            // Sends ConnectionFailed with no arguments.
            EventDispatcher.Broadcast(EventID.ConnectionFailed);
        }

        public void ShowInfo(string content)
        {
            EventDispatcher.Broadcast(EventID.ShowInfo, content);
        }

        public void ShowLoading(bool isShow)
        {
            EventDispatcher.Broadcast(EventID.ShowLoading, isShow);
        }

        public void ShowDataGameCenter(TabsGameCenter tabName)
        {
            EventDispatcher.Broadcast(EventID.ShowDataGameCenter, tabName);
        }

        public void ZoomInOutStart(ZoomInOutScreen screen)
        {
            // Start and end carry the same kind of screen value, so a listener can pair a start
            // with its end by screen.
            EventDispatcher.Broadcast(EventID.ZoomInOutStart, screen);
        }

        public void ZoomInOutEnd(ZoomInOutScreen screen)
        {
            EventDispatcher.Broadcast(EventID.ZoomInOutEnd, screen);
        }
        public void PlusBonusScoreBooster()
        {
            // Sends PlusBonusBooster with no arguments.
            EventDispatcher.Broadcast(EventID.PlusBonusBooster);
        }

        public void PlusScoreGameOver()
        {
            EventDispatcher.Broadcast(EventID.PlusScoreGameOver);
        }

        public void ShowParticleLeafRelax()
        {
            EventDispatcher.Broadcast(EventID.ShowParticleLeafRelax);
        }
    }
}
