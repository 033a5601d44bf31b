using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Gyro
{
    /// <summary>
    /// A button item: listeners and interactable go to the Button on its object.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class UIButton : UIItem
    {
        public void AddListener(UnityAction call)
        {
            GetComponent<Button>().onClick.AddListener(call);
        }

        public void RemoveListener(UnityAction call)
        {
            GetComponent<Button>().onClick.RemoveListener(call);
        }

        public void SetInteractable(bool interactable)
        {
            GetComponent<Button>().interactable = interactable;
        }
    }
}
