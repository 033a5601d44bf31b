/*
 * Centres a child by adding to the content's anchoredPosition the offset from the child's centre
 * to the viewport's centre, keeping only the chosen axis. SetToChild applies that offset at once;
 * ScrollToChild tweens toward it and raises the start and arrival events. Both first call Stop,
 * which kills any running tween, halts the rect's inertia and clears the free-scroll flag. Because
 * of this, a new move never competes with an older one. Update watches the rect's velocity
 * separately to detect when a drag or fling comes to rest.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CaltaLia
{
    /// <summary>
    /// Brings a child of a ScrollRect's content to the viewport's centre, at once or by a tween
    /// (OnScrollingStarted, OnArrived), and reports when a free scroll has come to rest
    /// (OnScrollingFinished).
    /// </summary>
    public class ScrollRectController : MonoBehaviour
    {
        public ScrollRect scrollRect;
        public float scrollDuration = 0.3f;

        public event System.Action OnScrollingStarted;
        public event System.Action OnArrived;
        public event System.Action OnScrollingFinished;

        private Tween tween;
        private bool freeScrolling;

        /// <summary>
        /// Along the direction the rect scrolls in.
        /// </summary>
        public float GetDistanceFromCenter(RectTransform child)
        {
            Vector2 offset = GetOffsetToCenter(child);
            // Only the scroll axis counts: x when scrollRect.horizontal is set, otherwise y.
            return Mathf.Abs(scrollRect.horizontal ? offset.x : offset.y);
        }

        public void SetToChild(RectTransform child, bool vertical)
        {
            Stop();
            scrollRect.content.anchoredPosition += GetMove(child, vertical);
        }

        public void ScrollToChild(RectTransform child, bool vertical)
        {
            Stop();
            RectTransform content = scrollRect.content;
            FireScrollingStarted();
            // The end position is computed once, when the tween starts. SetUpdate(true) runs the
            // tween on unscaled time, so it still moves while Time.timeScale is 0.
            tween = DOTween.To(() => content.anchoredPosition, p => content.anchoredPosition = p, content.anchoredPosition + GetMove(child, vertical), scrollDuration).SetUpdate(true).OnComplete(FireArrived);
        }

        void Update()
        {
            // Any nonzero velocity marks a free scroll. The first later frame with zero velocity
            // fires OnScrollingFinished once and clears the flag.
            if (scrollRect.velocity != Vector2.zero)
            {
                freeScrolling = true;
            }
            else if (freeScrolling)
            {
                freeScrolling = false;
                FireScrollingFinished();
            }
        }

        private void Stop()
        {
            if (tween != null)
            {
                tween.Kill();
            }
            scrollRect.StopMovement();
            freeScrolling = false;
        }

        private Vector2 GetMove(RectTransform child, bool vertical)
        {
            Vector2 offset = GetOffsetToCenter(child);
            // Only the chosen axis moves. For example, an offset of (40, -120) with vertical true
            // gives (0, -120).
            return vertical ? new Vector2(0f, offset.y) : new Vector2(offset.x, 0f);
        }

        /// <summary>
        /// From the child's centre to the viewport's, in the viewport's space.
        /// </summary>
        private Vector2 GetOffsetToCenter(RectTransform child)
        {
            RectTransform viewport = scrollRect.viewport;
            // The child's centre goes from its own local space to world space and then into
            // viewport space, so both points are compared in the same coordinates.
            return viewport.rect.center - (Vector2)viewport.InverseTransformPoint(child.TransformPoint(child.rect.center));
        }

        private void FireScrollingStarted()
        {
            OnScrollingStarted?.Invoke();
        }

        private void FireArrived()
        {
            OnArrived?.Invoke();
        }

        private void FireScrollingFinished()
        {
            OnScrollingFinished?.Invoke();
        }
    }
}
