using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A titled carousel item; its Button takes the player's click.
/// </summary>
[RequireComponent(typeof(Button))]
public class CarouselItem : Gyro.SphereSelectScrollItem
{
    public string title;
}
