/*
 * Animates a Spine flag and a leaf particle effect to follow the wind direction. On
 * ShowAnimationFlag it first requests the top decoration through EventBroadcast. Half a second
 * later it plays a one-shot transition clip named from the old and new directions, and 0.667
 * seconds after that it switches to the looping clip for the new direction. currentDirection holds
 * the last applied direction and decides both the transition name and the anchor the leaves spawn
 * under. The leaves play after a short wait, either when a flag change finds them stopped or on
 * ShowParticleLeafRelax. GameOver and ResetGame hide them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
namespace MisaVan
{
    public class FlagAnimation : IEventListener
    {
        public SkeletonAnimation FlagSpine;
        public ParticleSystem particleLeaf;
        public Transform PositionLeftToRight;
        public Transform PositionRightToLeft;
        public Transform PositionUpToDown;
        public Transform PositionDownToUp;
        Direction currentDirection;
        string nameLeft = "left";
        string nameRight = "right";
        string nameUp = "up";
        string nameDown = "down";
        public override void Start()
        {
            base.Start();
        }
        public override void AddListener()
        {
            EventDispatcher.AddListener<Direction>(EventID.ShowAnimationFlag,HandleShowAnimationFlag);
            EventDispatcher.AddListener(EventID.GameOver,HandleStopAnimation);
            EventDispatcher.AddListener(EventID.ResetGame,HandleStopAnimation);
            EventDispatcher.AddListener(EventID.ShowParticleLeafRelax, WaitForShowAnimationLeaf);
        }
        public override void RemoveListener()
        {
            EventDispatcher.RemoveListener<Direction>(EventID.ShowAnimationFlag,HandleShowAnimationFlag);
            EventDispatcher.RemoveListener(EventID.GameOver,HandleStopAnimation);
            EventDispatcher.RemoveListener(EventID.ResetGame,HandleStopAnimation);
            EventDispatcher.RemoveListener(EventID.ShowParticleLeafRelax, WaitForShowAnimationLeaf);

        }
        public void HandleShowAnimationFlag(Direction direction)
        {
            EventBroadcast.Instance.ShowAnimationTopDecor(direction);
            StartCoroutine(WaitChangeDirection(direction));
        }
        /// <summary>
        /// currentDirection is updated only after the clip name is built, so the transition runs
        /// from the old direction to the new one. For example, LEFT then UP plays "left_to_up".
        /// Before the first change, currentDirection holds the enum's default value.
        /// </summary>
        IEnumerator WaitChangeDirection(Direction direction)
        {
            yield return new WaitForSeconds(0.5f);
            switch (currentDirection)
            {
                case Direction.DOWN:
                    TranslateFlagTo("down_to_", direction);
                    break;
                case Direction.LEFT:
                    TranslateFlagTo("left_to_", direction);
                    break;
                case Direction.RIGHT:
                    TranslateFlagTo("right_to_", direction);
                    break;
                case Direction.UP:
                    TranslateFlagTo("up_to_", direction);
                    break;
                default:
                    break;
            }
            currentDirection = direction;
            
            // Leaves are restarted here only when they are not already playing. A running burst
            // keeps its current anchor.
            if(!particleLeaf.isPlaying)
            {
                WaitForShowAnimationLeaf();
            }
        }
        /// <summary>
        /// The clip name is the prefix plus the target's lowercase name, and the clip plays once.
        /// StartAnimationFlag later swaps in the looping clip.
        /// </summary>
        public void TranslateFlagTo(string clipPrefix, Direction toDirection)
        {
            FlagSpine.loop = false;
            switch (toDirection)
            {
                case Direction.DOWN:
                    FlagSpine.AnimationName = clipPrefix + "down";
                    break;
                case Direction.LEFT:
                    FlagSpine.AnimationName = clipPrefix + "left";
                    break;
                case Direction.RIGHT:
                    FlagSpine.AnimationName = clipPrefix + "right";
                    break;
                case Direction.UP:
                    FlagSpine.AnimationName = clipPrefix + "up";
                    break;
                default:
                    break;
            }
            StartCoroutine(StartAnimationFlag(toDirection));
        }
        IEnumerator StartAnimationFlag(Direction direction)
        {
            // The looping clip replaces the one-shot transition 0.667 seconds after
            // TranslateFlagTo starts it.
            yield return new WaitForSeconds(0.667f);
            FlagSpine.loop = true;
            switch (direction)
            {
                case Direction.DOWN:
                    FlagSpine.AnimationName = nameDown;
                    break;
                case Direction.LEFT:
                    FlagSpine.AnimationName = nameLeft;
                    break;
                case Direction.RIGHT:
                    FlagSpine.AnimationName = nameRight;
                    break;
                case Direction.UP:
                    FlagSpine.AnimationName = nameUp;
                    break;
                default:
                    break;
            }
            
        }
        void WaitForShowAnimationLeaf()
        {
            int timeWait = Random.Range(1, 2);
            // Each direction parents the leaves to the anchor whose name ends in that direction.
            // For example, DOWN uses PositionUpToDown. A default value keeps the current parent.
            switch (currentDirection)
            {
                case Direction.DOWN:
                    particleLeaf.transform.SetParent(PositionUpToDown);
                    break;
                case Direction.UP:
                    particleLeaf.transform.SetParent(PositionDownToUp);
                    break;
                case Direction.LEFT:
                    particleLeaf.transform.SetParent(PositionRightToLeft);
                    break;
                case Direction.RIGHT:
                    particleLeaf.transform.SetParent(PositionLeftToRight);
                    break;
                default:
                    break;
            }
            // Zeroing local position and rotation after reparenting snaps the particles onto the
            // new anchor.
            particleLeaf.transform.localPosition = Vector3.zero;
            particleLeaf.transform.localRotation = Quaternion.identity;
            StartCoroutine(ShowAnimationLeaf(timeWait));
        }
        IEnumerator ShowAnimationLeaf(float time)
        {
            yield return new WaitForSeconds(time);
            // Reactivates the particle object that GameOver or ResetGame hid, before calling Play.
            if(!particleLeaf.gameObject.activeInHierarchy)
            {
                particleLeaf.gameObject.SetActive(true);
            }
            particleLeaf.Play();
        }

        void HandleStopAnimation()
        {
            particleLeaf.gameObject.SetActive(false);
        }
    }
}
