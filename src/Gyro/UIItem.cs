using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// A piece of UI that is shown and hidden by activating its object.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class UIItem : MonoBehaviour
    {
        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        public virtual void Show(bool instant = false)
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide(bool instant = false)
        {
            gameObject.SetActive(false);
        }
    }
}
