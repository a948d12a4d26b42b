/*
 * Shows direction cues for the next round. On AnimationNextRound it plays the wind sound and shows
 * a rotated direction object. On AnimationTopDecor it shows a half-size top decoration that is
 * rotated, mirrored and positioned by direction. GameOver and ResetGame hide only the direction
 * object, and each subscription has a matching removal.
 */
using UnityEngine;

namespace MisaVan
{
    public class AnimationNextRound : IEventListener
    {
        public GameObject animatorDirection;
        public GameObject animtorTopDecor;
        public override void AddListener()
        {
            // Each handler registered here has a matching RemoveListener call, so a new event
            // needs an entry in both places.
            EventDispatcher.AddListener<Direction>(EventID.AnimationNextRound, HandleShowAnimation);
            EventDispatcher.AddListener<Direction>(EventID.AnimationTopDecor, HandleShowAnimationTopDecor);
            EventDispatcher.AddListener(EventID.GameOver,HandleStopAnimation);
            EventDispatcher.AddListener(EventID.ResetGame,HandleStopAnimation);
        }
        public override void RemoveListener()
        {
            EventDispatcher.RemoveListener<Direction>(EventID.AnimationNextRound, HandleShowAnimation);
            EventDispatcher.RemoveListener<Direction>(EventID.AnimationTopDecor, HandleShowAnimationTopDecor);
            EventDispatcher.RemoveListener(EventID.GameOver,HandleStopAnimation);
            EventDispatcher.RemoveListener(EventID.ResetGame,HandleStopAnimation);
        }

        void HandleShowAnimationTopDecor(Direction direction)
        {
            // The angle is 90 times the enum's integer value, so the rotation depends on the order
            // of Direction's members. For example, a member with value 2 turns 180 degrees.
            animtorTopDecor.transform.localRotation = Quaternion.Euler(new Vector3(0,0,90*(int)direction));
            animtorTopDecor.SetActive(true);
            switch (direction)
            {
                case Direction.DOWN:
                    // DOWN and LEFT use a negative Y scale, which mirrors the decoration. Vertical
                    // directions sit at local Y 9 and horizontal ones at 7. A default value keeps
                    // the previous scale and position.
                    animtorTopDecor.transform.localScale = new Vector3(0.5f,-0.5f,1);
                    animtorTopDecor.transform.localPosition = new Vector3(0,9,0);
                    break;
                case Direction.UP:
                    animtorTopDecor.transform.localScale = new Vector3(0.5f,0.5f,1);
                    animtorTopDecor.transform.localPosition = new Vector3(0,9,0);
                    break;
                case Direction.RIGHT:
                    animtorTopDecor.transform.localScale = new Vector3(0.5f,0.5f,1);
                    animtorTopDecor.transform.localPosition = new Vector3(0,7,0);
                    break;
                case Direction.LEFT:
                    animtorTopDecor.transform.localScale = new Vector3(0.5f,-0.5f,1);
                    animtorTopDecor.transform.localPosition = new Vector3(0,7,0);
                    break;
                default:
                    break;
            }
        }

        void HandleShowAnimation(Direction direction)
        {
            // The sound plays before any direction check, so it also plays for Direction values
            // that fall to the default case.
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxWindBlow);
            animatorDirection.transform.localRotation = Quaternion.Euler(new Vector3(0,0,90*(int)direction));
            animatorDirection.SetActive(true);
            switch (direction)
            {
                case Direction.DOWN:
                    // DOWN and LEFT mirror the object on Y, while UP and RIGHT use unit scale. Any
                    // other value leaves the previous scale in place.
                    animatorDirection.transform.localScale = new Vector3(1,-1,1);
                    break;
                case Direction.UP:
                    animatorDirection.transform.localScale = Vector3.one;
                    break;
                case Direction.RIGHT:
                    animatorDirection.transform.localScale = Vector3.one;
                    break;
                case Direction.LEFT:
                    animatorDirection.transform.localScale = new Vector3(1,-1,1);
                    break;
                default:
                    break;
            }
        }
        void HandleStopAnimation()
        {
            // The top decoration is not hidden here and stays as it was last set.
            animatorDirection.SetActive(false);
        }
    }
}
