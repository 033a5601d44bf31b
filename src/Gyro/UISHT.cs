using UnityEngine;
using DG.Tweening;

namespace Gyro
{
    /// <summary>
    /// A window's show/hide transition: fades its CanvasGroup in unscaled time, so it also runs
    /// while the game is paused.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class UISHT : MonoBehaviour
    {
        public float duration = 0.25f;

        public event System.Action OnShowFinished;

        private Tween tween;
        private float progress = 1f;

        public void Show(bool instant)
        {
            Play(0f, 1f, instant, FireShowFinished);
        }

        /// <summary>
        /// Plays back from where the transition is to hidden, then calls onHidden.
        /// </summary>
        public void Hide(bool instant, System.Action onHidden)
        {
            Play(progress, 0f, instant, onHidden);
        }

        private void Play(float from, float to, bool instant, System.Action onFinished)
        {
            if (tween != null)
            {
                tween.Kill();
            }
            if (instant)
            {
                SetProgress(to);
                onFinished();
            }
            else
            {
                tween = DOTween.To(SetProgress, from, to, duration).SetUpdate(true).OnComplete(onFinished.Invoke);
            }
        }

        private void SetProgress(float value)
        {
            progress = value;
            Apply(value);
        }

        /// <summary>
        /// 0 is hidden, 1 shown.
        /// </summary>
        protected virtual void Apply(float value)
        {
            GetComponent<CanvasGroup>().alpha = value;
        }

        private void FireShowFinished()
        {
            OnShowFinished?.Invoke();
        }
    }
}
