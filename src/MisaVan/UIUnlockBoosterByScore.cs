/*
 * Plays the two-stage animation shown when a booster is unlocked by score, then gives the UI back.
 * An UnlockBoosterByScore event shows the panel and plays an unlock Spine animation at that
 * booster's slot. Its Complete callback flies a lock image to the showcase animation, which then
 * plays the booster's own animation, and that animation's Complete flies the booster image to its
 * slot, hides everything, re-enables block clicks and UI input, and clears
 * GameLogic.IsShowAnimationUnlockBooster. currentBooster and the two TrackEntry fields carry state
 * between these steps, so a second event arriving mid-sequence overwrites them.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;
using UnityEngine.UI;

namespace MisaVan
{
	[System.Serializable]
	public class UIUnlockBoosterByScore
	{
		/// <summary>
		/// Their localPosition values are copied onto AnimationUnlock, so they are read as
		/// coordinates in AnimationUnlock's parent space.
		/// </summary>
		public Transform positionBoosterSpine1;
		public Transform positionBoosterSpine2;
		public Transform positionBoosterSpine3;
		public Transform positionBoosterSpine4;
		/// <summary>
		/// World positions of each booster's slot: the lock image starts here and the booster image
		/// ends here.
		/// </summary>
		public Transform positionBoosterExactly1;
		public Transform positionBoosterExactly2;
		public Transform positionBoosterExactly3;
		public Transform positionBoosterExactly4;
		public GameObject ImgLock;
		public GameObject ImgBooster1;
		public GameObject ImgBooster2;
		public GameObject ImgBooster3;
		public GameObject ImgBooster4;
		public SkeletonGraphic AnimationUnlock;
		public SkeletonGraphic AnimationShowBooster;
		public Image PanelUnlockBooster;

		private BoosterType currentBooster;
		private TrackEntry trackUnlockBooster;
		private TrackEntry trackShowBooster;

		public void Init()
		{
		}

		/// <summary>
		/// Pair with RemoveListener, which passes the same handler to detach it.
		/// </summary>
		public void AddListener()
		{
			EventDispatcher.AddListener<BoosterType>(EventID.UnlockBoosterByScore, HandleUnlockBoosterByScore);
		}

		public void RemoveListener()
		{
			EventDispatcher.RemoveListener<BoosterType>(EventID.UnlockBoosterByScore, HandleUnlockBoosterByScore);
		}

		/// <summary>
		/// Detaching first matters because the showcase track loops, and a looping Spine track
		/// raises Complete at the end of every cycle. Without it, each loop would rerun this
		/// flight.
		/// </summary>
		void HandleUnlockBoosterDone(TrackEntry trackEntry)
		{
			trackShowBooster.Complete -= HandleUnlockBoosterDone;
			AnimationShowBooster.gameObject.SetActive(false);
			GameObject imgBooster = null;
			Transform positionBooster = null;
			// A BoosterType outside these four leaves imgBooster null, and the next line then throws.
			switch (currentBooster)
			{
				case BoosterType.BOOSTER1:
					imgBooster = ImgBooster1;
					positionBooster = positionBoosterExactly1;
					break;
				case BoosterType.BOOSTER2:
					imgBooster = ImgBooster2;
					positionBooster = positionBoosterExactly2;
					break;
				case BoosterType.BOOSTER3:
					imgBooster = ImgBooster3;
					positionBooster = positionBoosterExactly3;
					break;
				case BoosterType.BOOSTER4:
					positionBooster = positionBoosterExactly4;
					imgBooster = ImgBooster4;
					break;
			}

			// The image starts where the showcase animation was and travels to the booster's slot
			// in 1 second.
			imgBooster.transform.position = AnimationShowBooster.gameObject.transform.position;
			imgBooster.SetActive(true);
			imgBooster.transform.DOMove(positionBooster.position, 1f).OnComplete(() =>
			{
				imgBooster.SetActive(false);
				PanelUnlockBooster.gameObject.SetActive(false);
				// Block clicking and UI interaction are switched back on only here, at the very
				// end of the sequence.
				Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);
				Singleton<EventBroadcast>.Instance.EnableInteractUI(true);
				GameLogic.Instance.IsShowAnimationUnlockBooster = false;
			});
		}

		/// <summary>
		/// The lock image starts on the booster's slot and moves to the showcase animation's
		/// position in 1 second. The showcase animation starts only after that move ends.
		/// </summary>
		void HandleAnimationUnlockCompleted(TrackEntry trackEntry)
		{
			switch (currentBooster)
			{
				case BoosterType.BOOSTER1:
					ImgLock.transform.position = positionBoosterExactly1.position;
					break;
				case BoosterType.BOOSTER2:
					ImgLock.transform.position = positionBoosterExactly2.position;
					break;
				case BoosterType.BOOSTER3:
					ImgLock.transform.position = positionBoosterExactly3.position;
					break;
				case BoosterType.BOOSTER4:
					ImgLock.transform.position = positionBoosterExactly4.position;
					break;
			}

			ImgLock.SetActive(true);
			AnimationUnlock.gameObject.SetActive(false);
			ImgLock.transform.DOMove(AnimationShowBooster.transform.position, 1f).OnComplete(() =>
			{
                Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxHighScore);
                ImgLock.SetActive(false);
				AnimationShowBooster.gameObject.SetActive(true);
				// The unlock handler is detached here, once the lock's flight has ended, not when
				// this callback starts.
				trackUnlockBooster.Complete -= HandleAnimationUnlockCompleted;
				string nameAnimation = string.Empty;
				switch (currentBooster)
				{
					case BoosterType.BOOSTER1:
						nameAnimation = "animation";
						break;
					case BoosterType.BOOSTER2:
						nameAnimation = "volcano";
						break;
					case BoosterType.BOOSTER3:
						nameAnimation = "seagulls";
						break;
					case BoosterType.BOOSTER4:
						nameAnimation = "magicstar";
						break;
				}

				// The showcase animation loops. For BOOSTER1 it reuses the name animation, while
				// BOOSTER2 to BOOSTER4 use their own names.
				trackShowBooster = AnimationShowBooster.AnimationState.SetAnimation(0, nameAnimation, true);
				trackShowBooster.Complete += HandleUnlockBoosterDone;
			});
		}

		public void HandleUnlockBoosterByScore(BoosterType boosterType)
		{
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxUnlockBooster);
            currentBooster = boosterType;
			// Only the four known boosters start the sequence. Any other value just plays the
			// sound and stores currentBooster, and the panel stays hidden.
			switch (boosterType)
			{
				case BoosterType.BOOSTER1:
					{
						PanelUnlockBooster.gameObject.SetActive(true);
						AnimationUnlock.transform.localPosition = positionBoosterSpine1.localPosition;
						AnimationUnlock.gameObject.SetActive(true);
						trackUnlockBooster = AnimationUnlock.AnimationState.SetAnimation(0, "animation", true);
						trackUnlockBooster.Complete += HandleAnimationUnlockCompleted;
					}
					break;
				case BoosterType.BOOSTER2:
					{
						PanelUnlockBooster.gameObject.SetActive(true);
						AnimationUnlock.transform.localPosition = positionBoosterSpine2.localPosition;
						AnimationUnlock.gameObject.SetActive(true);
						trackUnlockBooster = AnimationUnlock.AnimationState.SetAnimation(0, "animation", true);
						trackUnlockBooster.Complete += HandleAnimationUnlockCompleted;
					}
					break;
				case BoosterType.BOOSTER3:
					{
						PanelUnlockBooster.gameObject.SetActive(true);
						AnimationUnlock.transform.localPosition = positionBoosterSpine3.localPosition;
						AnimationUnlock.gameObject.SetActive(true);
						// Boosters 3 and 4 play the unlock animation once, while 1 and 2 loop it;
						// in both cases Complete fires after the first cycle.
						trackUnlockBooster = AnimationUnlock.AnimationState.SetAnimation(0, "animation", false);
						trackUnlockBooster.Complete += HandleAnimationUnlockCompleted;
					}
					break;
				case BoosterType.BOOSTER4:
					{
						PanelUnlockBooster.gameObject.SetActive(true);
						AnimationUnlock.transform.localPosition = positionBoosterSpine4.localPosition;
						AnimationUnlock.gameObject.SetActive(true);
						trackUnlockBooster = AnimationUnlock.AnimationState.SetAnimation(0, "animation", false);
						trackUnlockBooster.Complete += HandleAnimationUnlockCompleted;
					}
					break;
			}
		}
	}

}
