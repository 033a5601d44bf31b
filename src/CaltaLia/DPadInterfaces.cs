using UnityEngine; // This is here only for Vector2 in DPadSlider

namespace CaltaLia
{
    //--------------------------------------------------------------------------
    public interface DPadSlider
    {
        /// <summary>
        /// Returns a 2D slider value, for example a stick position.
        /// </summary>
        Vector2 GetValue();
    }

    //--------------------------------------------------------------------------
    public interface DPadButton
    {
        bool IsPressed();
    }
}
