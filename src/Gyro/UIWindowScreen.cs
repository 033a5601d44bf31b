namespace Gyro
{
    /// <summary>
    /// A window: Init runs from Awake; Show activates it and plays its transition, Hide plays the
    /// transition back, deactivates it at the end and reports the close at once.
    /// </summary>
    public class UIWindowScreen : UIItem
    {
        /// <summary>
        /// The UISHT on the window's object when none is wired.
        /// </summary>
        public UISHT shTransition;

        public event System.Action OnWindowClose;

        private void Awake()
        {
            Init();
        }

        protected virtual void Init()
        {
            if (shTransition == null)
            {
                shTransition = GetComponent<UISHT>();
            }
        }

        public override void Show(bool instant = false)
        {
            UnityEngine.Debug.Log("Shown: " + name);
            gameObject.SetActive(true);
            if (shTransition != null)
            {
                shTransition.Show(instant);
            }
        }

        public override void Hide(bool instant = false)
        {
            if (shTransition != null)
            {
                shTransition.Hide(instant, Deactivate);
            }
            else
            {
                Deactivate();
            }
            FireWindowClose();
        }

        private void Deactivate()
        {
            gameObject.SetActive(false);
        }

        private void FireWindowClose()
        {
            OnWindowClose?.Invoke();
        }
    }
}
