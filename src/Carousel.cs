using UnityEngine;
using UnityEngine.UI;
using Gyro;

/// <summary>
/// The sphere carousel: the model display with its items filled from the sphere options; a click
/// on the centred item is reported by OnTargetClick.
/// </summary>
public class Carousel : SphereModelDisplay
{
    public event System.Action OnTargetClick;

    /// <summary>
    /// One item a slot, its sprite from Resources/Spheres; an item with a description shows
    /// locked.
    /// </summary>
    public void SetBuyOptions(GyroSphereModels[] models, string[] names, string[] descriptions)
    {
        for (int i = 0; i < models.Length; i++)
        {
            var item = (SelectCurrentSphereCarouselItem)targets[i];
            item.SetDetails(Resources.Load<Sprite>("Spheres/" + models[i]), names[i], descriptions[i], descriptions[i] != string.Empty);
            int index = i;
            Button button = item.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => OnItemClick(index));
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(controller.scrollRect.content);
    }

    /// <summary>
    /// Instant jumps to the item; otherwise the carousel scrolls to it.
    /// </summary>
    public void SetIndex(int index, bool instant)
    {
        if (instant)
        {
            SetIndex(index);
        }
        else
        {
            SetCurrentIndex(index);
            controller.ScrollToChild(targets[GetIndex()].rectTransform, false);
        }
    }

    public CarouselItem GetItem(int index)
    {
        return (CarouselItem)targets[index];
    }

    private void OnItemClick(int index)
    {
        if (index == GetIndex())
        {
            FireTargetClick();
        }
    }

    private void FireTargetClick()
    {
        OnTargetClick?.Invoke();
    }
}
