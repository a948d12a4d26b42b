/*
 * Shows score-bonus labels and a congratulation animation when ShowScoreContent fires with a text,
 * a ScoreType and a level. The handler fills and activates the label for that type and passes that
 * label's transform on. For a level above 0, ShowAnimationCongrate waits 0.5 s, places the Spine
 * animation below the label by a level-dependent offset, plays it once and hides it 2 s later.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using TMPro;
using UnityEngine;

namespace MisaVan
{
	[Serializable]
	public class UIShowContentScore
    {
        public TextMeshProUGUI TxtMultiGemColor;

        public TextMeshProUGUI TxtMultiLines;

        public TextMeshProUGUI TxtMultiTimes;

        public SkeletonGraphic AnimationCongrate;

        public void AddListener()
		{
			EventDispatcher.AddListener<string, ScoreType,int> (EventID.ShowScoreContent, HandleShowContentScore);
		}

		public void RemoveListener()
		{
			EventDispatcher.RemoveListener<string, ScoreType,int> (EventID.ShowScoreContent, HandleShowContentScore);
		}

		private void HandleShowContentScore(string content, ScoreType type, int level)
		{
            // The gem-colour label is the fallback, so a type that matches no case still gives the
            // animation a position.
            Transform transform = TxtMultiGemColor.transform;

            switch (type)
			{
				case ScoreType.MULTI_GEM_COLOR:
					TxtMultiGemColor.text = content;
                    // Labels are only switched on here; nothing in this class hides them again.
                    TxtMultiGemColor.gameObject.SetActive(true);
                    transform = TxtMultiGemColor.transform;
                    break;
				case ScoreType.MULTI_LINE:
					TxtMultiLines.text = content;
                    TxtMultiLines.gameObject.SetActive(true);
                    transform = TxtMultiLines.transform;
                    break;
				case ScoreType.MULTI_TIMES:
					TxtMultiTimes.text = content;                 
                    TxtMultiTimes.gameObject.SetActive(true);
                    transform = TxtMultiTimes.transform;
                    break;
			}
            ShowAnimationCongrate(level, transform);
        }

        private void ShowAnimationCongrate(int level, Transform transfom)
        {
            if(level > 0)
            {
                // The OnComplete of a 0.5 s Z-scale tween toward 1 holds the work, so it runs half
                // a second after the event.
                AnimationCongrate.transform.DOScaleZ(1f, 0.5f).OnComplete(() => 
                {
                    AnimationCongrate.gameObject.SetActive(true);
                    // The label's position is read when the delay ends, so any move it makes
                    // during the wait is picked up.
                    AnimationCongrate.transform.localPosition = transfom.localPosition;
                    // Each level sets a downward offset and an animation name: level 1 drops 10
                    // units, level 2 drops 30, and 3 or more (for example 5) take the default
                    // branch at 90.
                    switch (level)
                    {
                        case 1:
                            AnimationCongrate.transform.localPosition -= new Vector3(0, 10, 0);
                            AnimationCongrate.AnimationState.SetAnimation(0, "it", false);
                            break;
                        case 2:
                            AnimationCongrate.transform.localPosition -= new Vector3(0, 30, 0);
                            AnimationCongrate.AnimationState.SetAnimation(0, "vua", false);
                            break;
                        default:
                            AnimationCongrate.transform.localPosition -= new Vector3(0, 90, 0);
                            AnimationCongrate.AnimationState.SetAnimation(0, "nhieu", false);
                            break;
                    }
                    // Another Z-scale tween toward 1 is used as a 2 s timer before the animation
                    // object is hidden.
                    AnimationCongrate.transform.DOScaleZ(1f, 2f).OnComplete(() => 
                    {
                        AnimationCongrate.gameObject.SetActive(false);
                    });
                });
            }
        }
	}
}
