/*
 * Horizontal snapping scroller over SphereSelectScrollItem targets, driven by a
 * ScrollRectController. Awake sizes the padding so the first and last items can reach the center.
 * Each frame, Update writes every target's distance from the center. When scrolling ends, the
 * target nearest the center becomes current and is scrolled into place. The arrow methods and
 * SetIndex also change the index. Each index change goes through SetCurrentIndex, which clamps it,
 * updates the arrow buttons and raises OnIndexSet.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace Gyro
{
    public class SphereModelDisplay : MonoBehaviour
    {
        public SphereSelectScrollItem[] targets;
        public CaltaLia.ScrollRectController controller;

        public RectTransform leftPadding;
        public RectTransform rightPadding;

        public UnityEngine.UI.Button leftButton;
        public UnityEngine.UI.Button rightButton;

        /// <summary>
        /// Always within 0..targets.Length − 1 after SetCurrentIndex.
        /// </summary>
        private int currentIndex;

        public delegate void IndexSetHandler(int index);
        public event IndexSetHandler OnIndexSet;


        public void SetIndex(int index)
        {
            SetCurrentIndex(index);

            // The scroll position is reset to zero first, then the view jumps to the target
            // without scrolling.
            controller.scrollRect.normalizedPosition = Vector2.zero;
            controller.SetToChild(targets[currentIndex].rectTransform, false);

            SetButtonsState();
        }

        public int GetIndex()
        {
            return currentIndex;
        }


        //------------------------------------------------
        // Mono
        //------------------------------------------------

        void Awake()
        {
            SetPaddings();
        }


        /// <summary>
        /// Distances are written before each target's Update is forced, so the first scaling uses
        /// the current layout.
        /// </summary>
        public void Init()
        {
            UpdateDistancesToCenters(targets);

            // Init scaling one time
            for (int i = 0; i < targets.Length; i++)
            {
                SphereSelectScrollItem target = targets[i];
                target.Update();
            }
        }

        
        private void SetPaddings()
        {
            Vector3[] corners = new Vector3[4];

            // Set left padding
            controller.scrollRect.viewport.GetLocalCorners(corners);

            // Local corners run from bottom-left (0) to top-right (2), so x of 2 minus x of 0 is
            // the width.
            float viewportWidth = corners[2].x - corners[0].x;

            targets[0].rectTransform.GetLocalCorners(corners);

            float leftTargetWidth = corners[2].x - corners[0].x;


            targets[targets.Length - 1].rectTransform.GetLocalCorners(corners);

            float rightTargetWidth = corners[2].x - corners[0].x;

            // Each pad is half the space left beside the end item, or 0 when the item is wider.
            // Example: viewport 800 and item 200 give padding 300.
            leftPadding.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, viewportWidth - leftTargetWidth > 0 ? (viewportWidth - leftTargetWidth) / 2 : 0);

            rightPadding.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, viewportWidth - rightTargetWidth > 0 ? (viewportWidth - rightTargetWidth) / 2 : 0);
        }


        void Start()
        {
            controller.OnScrollingStarted   += Controller_OnScrollingStarted;
            controller.OnScrollingFinished  += Controller_OnScrollingFinished;
            controller.OnArrived            += Controller_OnArrived;
        }

        //------------------------------------------------
        // Utility
        //-------------------------------------------------

        protected void SetCurrentIndex(int index)
        {

            currentIndex = index;
            currentIndex = Mathf.Clamp(currentIndex, 0, targets.Length - 1);

            SetButtonsState();

            if ( OnIndexSet != null )
            {
                OnIndexSet( currentIndex );
            }
        }

        private void Controller_OnArrived()
        {
            targets[currentIndex].OnScrollArrived();
        }

        private void Controller_OnScrollingStarted()
        {
            targets[currentIndex].OnScrollStarted();
        }

        void Update()
        {
            UpdateDistancesToCenters(targets);
        }

        private void UpdateDistancesToCenters(SphereSelectScrollItem[] targets)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                SphereSelectScrollItem target = targets[i];
                target.distanceToCenter = controller.GetDistanceFromCenter(target.rectTransform);
            }
        }

        private void Controller_OnScrollingFinished()
        {
            int i = 0;
            // GetSnapTargetChild writes the index of the target nearest the center into i.
            GetSnapTargetChild(targets, out i);

            SetCurrentIndex(i);

            controller.ScrollToChild(targets[currentIndex].rectTransform, false);
        }




        public void GoLeft()
        {
            // The -= changes the field before clamping. At index 0 it becomes -1, is clamped back
            // to 0, and OnIndexSet still fires with 0.
            SetCurrentIndex( currentIndex -= 1 );
            controller.ScrollToChild(targets[currentIndex].rectTransform, false);
        }
        
        public void GoRight()
        {
            SetCurrentIndex( currentIndex += 1);
            controller.ScrollToChild(targets[currentIndex].rectTransform, false);
        }

        
        private void SetButtonsState()
        {
            // With a single target, both arrow buttons are disabled.
            rightButton.interactable = currentIndex != (targets.Length - 1);
            leftButton.interactable = currentIndex != 0;
        }




        public RectTransform GetSnapTargetChild(SphereSelectScrollItem[] targets, out int index)
        {

            float minDistance = float.MaxValue;
            RectTransform child = null;
            index = 0;

            for (int i = 0; i < targets.Length; i++)
            {
                RectTransform target = targets[i].rectTransform;

                float dCenter = controller.GetDistanceFromCenter(target);

                // Strict < keeps the earlier target on equal distances. With no targets the method
                // returns null and index 0.
                if (dCenter < minDistance)
                {
                    index = i;
                    minDistance = dCenter;
                    child = target;
                }
            }

            return child;
        }

    }
}
