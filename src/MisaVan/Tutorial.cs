/*
 * Drives a scripted tutorial for two game modes as a state machine. StartTutorial switches on the
 * requested StepTutorial, and indexEachStep records which sub-stage of that step has already run,
 * so the same step can be entered twice with different effects. Steps advance from three panel
 * buttons, from the TutorialNextStep event, and from short coroutines or tween callbacks that call
 * back into StartTutorial. Classic mode plays a second round (isRound2) after STEP5 before
 * finishing, while the other mode goes from STEP4 to FINISH. Preset cells, block types and
 * hand-pointer tweens are pushed into the GameLogic and EventBroadcast singletons, which hold the
 * shared game state.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MisaVan
{
    public class Tutorial : IEventListener
    {
        /// <summary>
        /// Start gives every label here the same tap-to-continue string.
        /// </summary>
        public Text[] TapToContinues;

        [Header("STEP1")]
        public GameObject Step1;
        public Button Step1PanelGuid;
        public RectTransform TransformBox1;
        public Text Step1TextContent1;

        [Header("STEP2")]
        public GameObject Step2;
        public GameObject PopupStep2;
        public Text ContentStep2;

        public SpriteRenderer Item1Block1;
        public SpriteRenderer Item2Block1;
        public SpriteRenderer Item1Block2;
        public SpriteRenderer Item2Block2;

        [Header("STEP3")]
        public GameObject Step3;
        public Text ContentStep3;
        public MeshRenderer SpriteFlag;
        public GameObject Arrow;
        public Button Step3Panel1Guid;

        [Header("STEP4")]
        public GameObject Step4;
        public Button Step4PanelGuid;
        public Text ContentStep4;
        public GameObject PanelGuide;

        [Header("STEP5")]
        public GameObject PopupStep5;
        public GameObject Step5;
        public Button Step5PanelGuid;
        public Text ContentStep5;

        public GameObject HandObject;
        /// <summary>
        /// Looping pointer animation. Every new one is built only after the previous one is killed,
        /// so at most one hand tween runs.
        /// </summary>
        private Tween TweenHand;
        private StepTutorial currentTutorialStep;
        /// <summary>
        /// Set only when classic STEP5 ends and cleared at FINISH. While it is set, STEP2, STEP3
        /// and STEP4 take their shorter second-round paths.
        /// </summary>
        private bool isRound2 = false;

        /// <summary>
        /// The setter also copies the step into GameLogic.Instance.StepTutorial. StartTutorial
        /// assigns it first on every call, so both always hold the most recently requested step.
        /// </summary>
        public StepTutorial CurrentTutorialStep
        {
            get { return currentTutorialStep; }
            set
            {
                currentTutorialStep = value;
                GameLogic.Instance.StepTutorial = currentTutorialStep;
            }
        }

        // Blocks
        private Cell[] CellChoose;
        /// <summary>
        /// Two entries per array, one for each preset block. CellChoose[0] is the target for the
        /// first block and CellChoose[1] for the second. SetupData allocates the arrays and
        /// SetupDataClassicRound2 refills them in place.
        /// </summary>
        private ItemType[] BlockInit1Type;
        private ItemType[] BlockInit2Type;

        /// <summary>
        /// Destination of the hand pointer, written only by the TutorialGetPositionCellChoose
        /// handler. DOMove copies this Vector3 when the sequence is built, so a later update does
        /// not redirect a running hand tween.
        /// </summary>
        private Vector3 positionBlockChoosed;

        /// <summary>
        /// Sub-stage within the current step, read and rewritten by StartTutorial and the click
        /// handlers. 0 enters a step; 1 and 2 track STEP2 and STEP3; 2, 3, 6, 7 and 10 walk STEP5;
        /// 5 arms the finishing Step4 click.
        /// </summary>
        private int indexEachStep;

        public override void Start()
        {
            base.Start();
            for (int i = 0; i < TapToContinues.Length; i++)
            {
                TapToContinues[i].text = UIText.TutorialContent.TapToContinue;
            }
        }

        /// <summary>
        /// Called only from STEP1. Resets the placed-block count, chooses the target cells and
        /// preset block types for the mode, and sets the board direction before handing the types
        /// to GameLogic. Classic uses ITEM1 and ITEM2 in both blocks with direction UP. The other
        /// mode first places ITEM4 through TutorialSetDataBlock(4, 4, ITEM4) and uses direction
        /// DOWN.
        /// </summary>
        private void SetupData()
        {
            GameLogic.Instance.CountPutBlock = 0;
            CellChoose = new Cell[2];
            BlockInit1Type = new ItemType[2];
            BlockInit2Type = new ItemType[2];
            if (GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
            {
                CellChoose[0] = new Cell(2, 2);
                CellChoose[1] = new Cell(2, 3);

                BlockInit1Type[0] = ItemType.ITEM1;
                BlockInit1Type[1] = ItemType.ITEM2;
                BlockInit2Type[0] = ItemType.ITEM1;
                BlockInit2Type[1] = ItemType.ITEM2;
                GameLogic.Instance.ChangeDirection(Direction.UP);
            }
            else
            {
                CellChoose[0] = new Cell(1, 2);
                CellChoose[1] = new Cell(2, 3);

                BlockInit1Type[0] = ItemType.ITEM2;
                BlockInit1Type[1] = ItemType.ITEM4;
                BlockInit2Type[0] = ItemType.ITEM3;
                BlockInit2Type[1] = ItemType.ITEM4;

                GameLogic.Instance.TutorialSetDataBlock(4, 4, ItemType.ITEM4);
                GameLogic.Instance.ChangeDirection(Direction.DOWN);
            }
            GameLogic.Instance.TutorialSetDataInitBlock(BlockInit1Type, BlockInit2Type);
        }
        /// <summary>
        /// Refills the arrays that SetupData allocated, so it must run after STEP1; otherwise they
        /// are null. The second block reverses the first (ITEM2, ITEM1). Colliders stay off until
        /// STEP3 turns them back on.
        /// </summary>
        private void SetupDataClassicRound2()
        {
            GameLogic.Instance.CountPutBlock = 0;
            CellChoose[0] = new Cell(2, 1);
            CellChoose[1] = new Cell(1, 1);

            BlockInit1Type[0] = ItemType.ITEM1;
            BlockInit1Type[1] = ItemType.ITEM2;
            BlockInit2Type[0] = ItemType.ITEM2;
            BlockInit2Type[1] = ItemType.ITEM1;

            GameLogic.Instance.TutorialSetDataInitBlock(BlockInit1Type, BlockInit2Type);
            GameLogic.Instance.TutorialEnableColliderAllBlock(false);
        }

        /// <summary>
        /// Subscribes the three panel buttons and two dispatcher events. RemoveListener undoes the
        /// same five, so any new subscription needs a matching removal there.
        /// </summary>
        public override void AddListener()
        {
            Step1PanelGuid.onClick.AddListener(HandleStep1PanelClick);
            Step4PanelGuid.onClick.AddListener(HandleStep4PanelClick);
            Step5PanelGuid.onClick.AddListener(HandleStep5PanelClick);
            EventDispatcher.AddListener<Vector3>(EventID.TutorialGetPositionCellChoose, SetPositionCellChoose);
            EventDispatcher.AddListener<StepTutorial>(EventID.TutorialNextStep, StartTutorial);

        }

        public override void RemoveListener()
        {
            Step1PanelGuid.onClick.RemoveListener(HandleStep1PanelClick);
            Step4PanelGuid.onClick.RemoveListener(HandleStep4PanelClick);
            Step5PanelGuid.onClick.RemoveListener(HandleStep5PanelClick);
            EventDispatcher.RemoveListener<Vector3>(EventID.TutorialGetPositionCellChoose, SetPositionCellChoose);
            EventDispatcher.RemoveListener<StepTutorial>(EventID.TutorialNextStep, StartTutorial);
        }

        /// <summary>
        /// Reached only outside classic mode, because classic STEP1 never shows Step1. Example: in
        /// ADVENTURE mode with counter 1, the label is "ADVENTURE_STEP_1" and the counter becomes
        /// 2. Resetting indexEachStep makes STEP2 show its first sub-stage.
        /// </summary>
        public void HandleStep1PanelClick()
        {
            TrackingManager.TrackingGameEvent(EventTrackingType.TUTO_STEP, ParameterTrackingName.STEP_INDEX, GameLogic.Instance.CurrentGameMode + "_STEP_" + GameLogic.Instance.StepTutorialTracking);
            GameLogic.Instance.StepTutorialTracking++;
            indexEachStep = 0;
            Step1.SetActive(false);
            StartTutorial(StepTutorial.STEP2);
        }

        /// <summary>
        /// Delays the second STEP3 sub-stage by half a second. indexEachStep must already be 2 when
        /// it fires.
        /// </summary>
        private IEnumerator WaitForStep3()
        {
            yield return new WaitForSeconds(0.5f);
            HandleStep3PanelGuidClick();
        }

        /// <summary>
        /// Acts only on indexEachStep 1 or 2; other values do nothing. Outside classic mode,
        /// sub-stage 1 calls STEP4 without resetting indexEachStep, so STEP4 sees 1 and takes its
        /// second branch.
        /// </summary>
        private void HandleStep3PanelGuidClick()
        {
            switch (indexEachStep)
            {
                case 1: //STEP3
                    if (GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
                    {
                        if (isRound2)
                        {
                            indexEachStep = 0;
                            StartTutorial(StepTutorial.STEP4);
                        }
                        else
                        {
                            indexEachStep = 2;
                            StartCoroutine(WaitForStep3());
                        }
                    }
                    else
                    {
                        StartTutorial(StepTutorial.STEP4);
                    }
                    break;
                case 2:
                    indexEachStep = 0;
                    StartTutorial(StepTutorial.STEP4);
                    break;
            }
        }

        /// <summary>
        /// Finishes only when indexEachStep is 5, which is set by the non-classic STEP4 branch or
        /// by SetupDataLastRound. Clicks at other values still log and increment the tracking
        /// counter.
        /// </summary>
        private void HandleStep4PanelClick()
        {
            TrackingManager.TrackingGameEvent(EventTrackingType.TUTO_STEP, ParameterTrackingName.STEP_INDEX, GameLogic.Instance.CurrentGameMode + "_STEP_" + GameLogic.Instance.StepTutorialTracking);
            GameLogic.Instance.StepTutorialTracking++;
            switch (indexEachStep)
            {
                case 5:
                    indexEachStep = 0;
                    if (GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
                    {
                        PanelGuide.SetActive(true);
                    }
                    else
                    {
                        GameLogic.Instance.TutorialEnableColliderAllBlock(true);
                        Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true, -1);
                    }
                    Step4.SetActive(false);

                    StartTutorial(StepTutorial.FINISH);
                    break;
            }
        }

        /// <summary>
        /// Sub-stages 2 and 6 are entered from StartTutorial rather than from a tap, so they skip
        /// tracking. Every other value, including 10 where the switch matches nothing, logs and
        /// advances the counter.
        /// </summary>
        private void HandleStep5PanelClick()
        {
            if (indexEachStep != 2 && indexEachStep != 6)
            {
                TrackingManager.TrackingGameEvent(EventTrackingType.TUTO_STEP, ParameterTrackingName.STEP_INDEX, GameLogic.Instance.CurrentGameMode + "_STEP_" + GameLogic.Instance.StepTutorialTracking);
                GameLogic.Instance.StepTutorialTracking++;
            }
            switch (indexEachStep)
            {
                case 2: //Step5.1
                    indexEachStep = 3;
                    ContentStep5.text = UIText.TutorialContent.ContentStep53;
                    // The flag moves up to sorting order 15 while the arrow points at it. It
                    // returns to 6 in sub-stage 7 or on the first STEP4 entry.
                    SpriteFlag.sortingOrder = 15;
                    Arrow.gameObject.SetActive(true);
                    break;
                case 3:
                    // Value 10 matches no case, so further taps change nothing until
                    // StartTutorial(STEP5) moves on to sub-stage 6.
                    indexEachStep = 10;
                    PopupStep5.SetActive(false);
                    GameLogic.Instance.SetDirectionTutorial(Direction.LEFT);
                    break;
                case 4: //Step5.3
                    PopupStep5.SetActive(true);
                    indexEachStep = 5;
                    ContentStep5.text = UIText.TutorialContent.ContentStep54;
                    break;
                case 6: //Step5.3, 5.4
                    PopupStep5.SetActive(true);
                    indexEachStep = 7;
                    ContentStep5.text = UIText.TutorialContent.ContentStep56;
                    break;
                case 7:
                    // Ends the classic first round. isRound2 must be set before StartTutorial,
                    // because STEP2 reads it to hide PopupStep2 and skip the 1-second wait.
                    Arrow.gameObject.SetActive(false);
                    indexEachStep = 0;
                    SpriteFlag.sortingOrder = 6;
                    Step5.SetActive(false);
                    SetupDataClassicRound2();
                    isRound2 = true;
                    StartTutorial(StepTutorial.STEP2);
                    break;
            }
        }

        private void SetPositionCellChoose(Vector3 position)
        {
            positionBlockChoosed = position;
        }

        /// <summary>
        /// Used only in classic round 2. After 1.5 seconds it forces sub-stage 5 and runs the Step4
        /// click handler itself, so the round finishes without a panel tap.
        /// </summary>
        public IEnumerator SetupDataLastRound()
        {
            yield return new WaitForSeconds(1.5f);
            indexEachStep = 5;
            HandleStep4PanelClick();
        }

        /// <summary>
        /// STEP2, STEP4 and STEP5 run in sub-stages: a call with indexEachStep 0 shows the step,
        /// and a later call with another value advances it. indexEachStep carries that sub-stage,
        /// so every path that leaves a step sets it before calling here.
        /// </summary>
        public void StartTutorial(StepTutorial stepTutorial)
        {
            CurrentTutorialStep = stepTutorial;
            switch (stepTutorial)
            {
                case StepTutorial.STEP1:
                    // Entry point. Tracking restarts at 1, UI input and preset-block clicks are
                    // turned off, and SetupData loads the scripted board. Classic skips the Step1
                    // panel. TUTO_START is logged only after the nested STEP2 call returns.
                    GameLogic.Instance.StepTutorialTracking = 1;
                    Singleton<EventBroadcast>.Instance.EnableInteractUI(false);
                    Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false, -1);
                    SetupData();
                    if (GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
                    {
                        indexEachStep = 0;
                        StartTutorial(StepTutorial.STEP2);
                    }
                    else
                    {
                        Step1.gameObject.SetActive(true);
                        TransformBox1.sizeDelta = new Vector2(650, 220);
                        Step1TextContent1.text = UIText.TutorialContent.A_ContentStep1;
                    }
                    TrackingManager.TrackingGameEvent(EventTrackingType.TUTO_START, ParameterTrackingName.MODE, GameLogic.Instance.CurrentGameMode.ToString());
                    break;
                case StepTutorial.STEP2:
                    // First STEP2 call: guides block 1 and marks sub-stage 1, so the next STEP2
                    // call takes the else branch for block 2.
                    if (indexEachStep == 0)
                    {
                        Step2.SetActive(true);
                        indexEachStep = 1;
                        if (isRound2)
                        {
                            PopupStep2.gameObject.SetActive(false);
                        }
                        else
                        {
                            ContentStep2.text = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? UIText.TutorialContent.ContentStep21 : UIText.TutorialContent.A_ContentStep21;
                            PopupStep2.gameObject.SetActive(true);
                        }
                        HandObject.gameObject.SetActive(false);
                        // OnComplete fires when the z-scale tween on Item1Block1 ends, after
                        // timeToWait seconds. That is 1 second in the classic first round and 0
                        // otherwise.
                        float timeToWait = 0f;
                        if(!isRound2 && GameLogic.Instance.CurrentGameMode != GameMode.ADVENTURE)
                        {
                            timeToWait = 1;
                        }
                        Item1Block1.transform.DOScaleZ(1, timeToWait).OnComplete(() =>
                        {
                            // Only block 1 is clickable here. Its items are drawn at orders 15 and
                            // 16, above lower orders such as the flag's resting 6.
                            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true, 1);
                            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false, 2);
                            HandObject.gameObject.SetActive(true);
                            Singleton<EventBroadcast>.Instance.TutorialChooseCell(CellChoose[0]);
                            Item1Block1.sortingOrder = 15;
                            Item2Block1.sortingOrder = 16;
                            TweenHand.Kill();
                            HandObject.gameObject.transform.position = Item1Block1.transform.position;
                            // One hand cycle lasts 0.2 + 1.2 + 0.3 = 1.7 seconds. If the hand is
                            // already at unit scale, the two DOScale steps act as pauses.
                            // SetLoops(-1) repeats the cycle until the next Kill.
                            TweenHand = DOTween.Sequence().Append(HandObject.transform.DOScale(Vector3.one, 0.2f)).Append(HandObject.transform.DOMove(positionBlockChoosed, 1.2f)).Append(HandObject.transform.DOScale(Vector3.one, 0.3f)).SetLoops(-1).Play();
                        });
                    }
                    else
                    {
                        // Second STEP2 call: switches clickability to block 2 and resets
                        // indexEachStep to 0, so the round-2 STEP2 entry starts from block 1
                        // again.
                        Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true, 2);
                        Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false, 1);
                        indexEachStep = 0;
                        ContentStep2.text = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? UIText.TutorialContent.ContentStep22 : UIText.TutorialContent.A_ContentStep22;
                        Singleton<EventBroadcast>.Instance.TutorialChooseCell(CellChoose[1]);
                        Item1Block2.sortingOrder = 15;
                        Item2Block2.sortingOrder = 16;
                        TweenHand.Kill();
                        HandObject.gameObject.transform.position = Item1Block2.transform.position;
                        TweenHand = DOTween.Sequence().Append(HandObject.transform.DOScale(Vector3.one, 0.2f)).Append(HandObject.transform.DOMove(positionBlockChoosed, 1.2f)).Append(HandObject.transform.DOScale(Vector3.one, 0.3f)).SetLoops(-1).Play();
                    }
                    break;
                case StepTutorial.STEP3:
                    GameLogic.Instance.SetLayerBlock(true);
                    indexEachStep = 1;
                    Step2.SetActive(false);
                    Step3.SetActive(true);
                    TweenHand.Kill();
                    GameLogic.Instance.TutorialEnableColliderAllBlock(true);
                    // With indexEachStep 1, the classic first round goes on to sub-stage 2 after
                    // 0.5 seconds and then to STEP4; round 2 goes straight to STEP4; adventure
                    // mode shows its Step4 panel, whose click unlocks the blocks and finishes.
                    HandleStep3PanelGuidClick();
                    // Round 2 returns here, leaving block clicks and ContentStep3 untouched. In
                    // the other mode these lines run after the nested STEP4 call has returned, so
                    // CurrentTutorialStep already reads STEP4 when the text is set. In classic
                    // they run before the half-second coroutine fires.
                    if (isRound2)
                    {
                        return;
                    }
                    Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false, -1);
                    ContentStep3.text = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? UIText.TutorialContent.ContentStep31 : UIText.TutorialContent.A_ContentStep31;
                    break;
                case StepTutorial.STEP4:
                    GameLogic.Instance.SetLayerBlock(false);
                    // First STEP4 entry: hides the flag highlight and arrow and marks sub-stage 1.
                    // The first round then calls TutorialNextRoundAfterWind, and a later STEP4
                    // call takes the else branch.
                    if (indexEachStep == 0)
                    {
                        SpriteFlag.sortingOrder = 6;
                        Arrow.gameObject.SetActive(false);
                        indexEachStep = 1;
                        Step2.SetActive(false);
                        if (!isRound2)
                        {
                            GameLogic.Instance.TutorialNextRoundAfterWind();
                        }
                        else
                        {
                            Step3.SetActive(false);
                        }
                    }
                    else
                    {
                        // The second entry in round 2 hands off to SetupDataLastRound and returns,
                        // skipping the Step4 panel.
                        if (isRound2)
                        {
                            StartCoroutine(SetupDataLastRound());
                            return;
                        }
                        Step3.SetActive(false);
                        Step4.SetActive(true);
                        // Classic shows Step4 only around the nested STEP5 call and hides it right
                        // after. The other mode leaves the panel up and arms its click with
                        // sub-stage 5.
                        if (GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
                        {
                            indexEachStep = 0;
                            StartTutorial(StepTutorial.STEP5);
                            Step4.SetActive(false);
                        }
                        else
                        {
                            ContentStep4.text = UIText.TutorialContent.A_ContentStep4;
                            indexEachStep = 5;
                        }
                    }
                    break;
                case StepTutorial.STEP5:
                    GameLogic.Instance.SetLayerBlock(true);
                    // indexEachStep 0 marks the first entry. Any other value, such as 10 after the
                    // sub-stage 3 tap, marks the second entry.
                    if (indexEachStep == 0) //Step5.1
                    {
                        Step5.SetActive(true);
                        indexEachStep = 2;
                        HandleStep5PanelClick();
                    }
                    else //Step5.3
                    {
                        indexEachStep = 6;
                        HandleStep5PanelClick();
                    }
                    break;
                case StepTutorial.FINISH:
                    // Clears round-2 state so a later STEP1 starts from round 1. It then returns
                    // control to normal play and stores a per-mode PlayerPrefs flag.
                    isRound2 = false;
                    Step5.SetActive(false);
                    GameLogic.Instance.GenerateNextRound(false);
                    GameLogic.Instance.IsTutorial = false;
                    if (GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
                    {
                        PlayerPrefs.SetInt("ShowTutorial", 1);
                        Singleton<EventBroadcast>.Instance.EnableInteractUI(true);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("ShowTutorialAdvanced", 1);
                        // Outside classic, UI input returns one second later through
                        // WaitToEnableInteractionUI. The final step label reads, for example,
                        // "CLASSIC_FINISH".
                        StartCoroutine(WaitToEnableInteractionUI());
                    }
                    TrackingManager.TrackingGameEvent(EventTrackingType.TUTO_COMPLETE, ParameterTrackingName.MODE, GameLogic.Instance.CurrentGameMode.ToString());
                    TrackingManager.TrackingGameEvent(EventTrackingType.TUTO_STEP, ParameterTrackingName.STEP_INDEX, GameLogic.Instance.CurrentGameMode + "_FINISH");

                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters[ParameterTrackingName.MODE] = GameLogic.Instance.CurrentGameMode.ToString();
                    TrackingManager.TrackAppsflyer(EventTrackingType.TUTO_COMPLETE, parameters);
                    break;
            }
        }

        private IEnumerator WaitToEnableInteractionUI()
        {
            yield return new WaitForSeconds(1f);
            Singleton<EventBroadcast>.Instance.EnableInteractUI(true);
        }
    }
}
