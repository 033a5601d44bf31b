using Gyro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.UiScene;

namespace Game.Tests;

public class SelectCurrentSphereCarouselItemTests : WorldTest
{
    [Fact]
    public void UnlockAnimationRaisesSphereUnlocked()
    {
        var canvas = InactiveCanvas();
        var item = Add<SelectCurrentSphereCarouselItem>(canvas, "Item");
        item.titleLabel = Add<TextMeshProUGUI>(item, "Title");
        item.descriptionLabel = Add<TextMeshProUGUI>(item, "Description");
        Image sphere = item.sphereImage = Add<Image>(item, "Sphere");
        item.lockImage = Add<Image>(item, "Lock");
        canvas.gameObject.SetActive(true);
        item.SetDetails(null, "Hornet", "unlocks at\nLevel 3", true);
        Assert.Equal(0x3C / 255f, sphere.color.r);

        int unlocked = 0;
        System.Action count = () => unlocked++;
        UIPublicEvents.OnUISphereUnlocked += count;
        try
        {
            item.ShowUnlockAnimation();
            Engine.Run(25);
            Assert.Equal(0, unlocked);
            Assert.Equal(0f, item.lockImage.color.a);
            Assert.True(sphere.transform.localScale.x < 0.5f);
            Engine.Run(15);
            Assert.Equal(1, unlocked);
            Assert.Equal(Color.white, sphere.color);
            Assert.Equal(Vector3.one, sphere.transform.localScale);
        }
        finally
        {
            UIPublicEvents.OnUISphereUnlocked -= count;
        }
    }
}
