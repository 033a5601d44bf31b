/*
 * Shows an integer in a text field and pulses the text's scale each time the number changes.
 * SetValue writes the text, restarts one DOTween tween that eases scale from 1.5 back to 1 over
 * 0.25 s, then rebuilds the container layout so the new width is laid out at once.
 */
using UnityEngine;

using DG.Tweening;

using TMPro;
using UnityEngine.UI;

using Gyro;

public class CurrencyDisplay : UIItem
{

    public TextMeshProUGUI valueField;
    public RectTransform container;

    /// <summary>
    /// Starts at -1 to mean nothing shown yet; AddValue treats it as 0 through Mathf.Max.
    /// </summary>
    private int currentValue = -1;


    private Tweener tweenScale;

    /// <summary>
    /// Adds onto the last shown value; called before any SetValue it starts from 0.
    /// </summary>
    public void AddValue( int value )
	{
        SetValue(Mathf.Max(currentValue, 0) + value);
	}

    public void SetValue( int value )
	{
        if (currentValue != value)
        {
            
            valueField.text = value.ToString();

            currentValue = value;

            // Killing the running pulse first keeps two tweens from writing the scale at the same
            // time when values change quickly.
            if (tweenScale != null)
            {
                tweenScale.Kill();
                tweenScale = null;
            }
            
            // The tween drives a value from 1 to 0, and scale is 1 + 0.5 × value, so it starts at
            // 1.5 and eases to exactly 1.
            tweenScale = DOTween.To(SetPulseTransitionValue, 1.0f, 0f, 0.25f).SetEase(Ease.OutCubic);
        }

        // The layout rebuild runs on every call, even when the value did not change.
        if ( container != null )
		{
            LayoutRebuilder.ForceRebuildLayoutImmediate(container);
        }
    }

    private void SetPulseTransitionValue(float value)
    {
        valueField.rectTransform.localScale = Vector3.one * ( 1 + ( 0.5f * value ) );
    }

}
