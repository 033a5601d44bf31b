using System;
using DG.Tweening;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The full-screen transition that covers scene changes, and the circles animation. Fades run
    /// in unscaled time: a quit from the pause screen happens at time scale 0.
    /// </summary>
    public class UI : MonoBehaviour
    {
        public CanvasGroup transitionScreen;
        public Animation circlesAnimation;

        private Tween transitionTween;

        public void ShowTransitionScreen(float duration, Action onShown, bool playCircles = true)
        {
            transitionScreen.gameObject.SetActive(true);
            if (playCircles)
            {
                circlesAnimation.Play();
            }
            Fade(1f, duration, onShown);
        }

        public void HideTransitionScreen(float duration, Action onHidden = null)
        {
            Fade(0f, duration, () =>
            {
                transitionScreen.gameObject.SetActive(false);
                onHidden?.Invoke();
            });
        }

        /// <summary>
        /// A new fade replaces the running one, whose callback is then dropped.
        /// </summary>
        private void Fade(float alpha, float duration, Action onDone)
        {
            transitionTween?.Kill();
            transitionTween = transitionScreen.DOFade(alpha, duration).SetUpdate(true).OnComplete(() => onDone?.Invoke());
        }
    }
}
