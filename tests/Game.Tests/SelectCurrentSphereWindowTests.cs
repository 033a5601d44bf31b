/*
 * Builds a SelectCurrentSphereWindow and its carousel of three items by hand on an inactive
 * canvas, then feeds it two owned spheres. Selecting a locked slot selects nothing and scrolls the
 * carousel back to the current one. Selecting an owned slot reports it through the listener and
 * closes the window.
 */
using System.Linq;
using CaltaLia;
using Gyro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.UiScene;

namespace Game.Tests;

public class SelectCurrentSphereWindowTests : WorldTest
{
    [Fact]
    public void SelectsOwnedSphereBySlotAndJumpsBackFromLocked()
    {
        // Everything is wired while the canvas is inactive, and the canvas is activated only at
        // the end.
        var canvas = InactiveCanvas();
        var w = Add<SelectCurrentSphereWindow>(canvas, "SelectSphere");
        w.titleField = Add<TextMeshProUGUI>(w, "Title");
        (w.starsDisplay = Add<StarsDisplay>(w, "Stars")).stars = new GameObject[0];
        (w.pageDots = Add<PageDotsDisplay>(w, "Dots")).dots = new Image[0];
        w.backButton = Add<UIButton>(w, "Back");
        w.selectButton = Add<UIButtonAngled>(w, "Select");
        w.sliderTopSpeed = Add<Slider>(w, "TopSpeed");
        w.sliderHandling = Add<Slider>(w, "Handling");
        w.overlay = Add<Overlay>(w, "Overlay");
        Carousel c = w.carousel = Add<Carousel>(w, "Carousel");
        var scroll = c.gameObject.AddComponent<ScrollRect>();
        (c.controller = c.gameObject.AddComponent<ScrollRectController>()).scrollRect = scroll;
        (scroll.viewport = Add<RectTransform>(c, "Viewport")).sizeDelta = new Vector2(300, 100);
        var content = scroll.content = Add<HorizontalLayoutGroup>(scroll.viewport, "Content").GetComponent<RectTransform>();
        // The content is anchored and pivoted at its left middle, so the carousel scrolls it
        // horizontally from the left edge.
        content.anchorMin = content.anchorMax = content.pivot = new Vector2(0, 0.5f);
        c.leftPadding = Add<RectTransform>(content, "LeftPadding");
        var items = Enumerable.Range(0, 3).Select(i => Add<SelectCurrentSphereCarouselItem>(content, "Item" + i)).ToArray();
        c.targets = items;
        c.rightPadding = Add<RectTransform>(content, "RightPadding");
        foreach (var item in items)
        {
            item.titleLabel = Add<TextMeshProUGUI>(item, "Title");
            item.descriptionLabel = Add<TextMeshProUGUI>(item, "Description");
            item.sphereImage = Add<Image>(item, "Sphere");
            item.lockImage = Add<Image>(item, "Lock");
        }
        c.leftButton = Add<Button>(c, "Left");
        c.rightButton = Add<Button>(c, "Right");
        canvas.gameObject.SetActive(true);
        int selected = -1;
        w.SetListeners(slot => selected = slot, null);
        var spheres = new[] { GyroSphereModels.Hexadrone, GyroSphereModels.Hornet, GyroSphereModels.Fireball }
            .Select((model, slot) => new GyroSphereData { model = model, slotIndex = slot, topSpeed = slot / 2f }).ToArray();
        // The first owned slots hold spheres and the rest are null. The other arguments give the
        // current and previous slot, all models and per-slot values.
        void SetDetails(int owned, int current, int before) => w.SetDetails(spheres.Take(owned).Concat(new GyroSphereData[3 - owned]).ToList(), current, before, spheres, new[] { 1, 3, 6 }, new UserLevelData(), new LevelDefinition());

        SetDetails(2, 1, 1);
        // A top speed of 0.5 fills the slider halfway between 0.07 and 1.
        Assert.Equal(Mathf.Lerp(0.07f, 1, 0.5f), w.sliderTopSpeed.value);
        c.SetIndex(2, true);
        Click(w.selectButton);
        Assert.Equal(-1, selected);
        // Slot 2 is not owned, so Select reports nothing and the carousel returns to the current
        // slot 1.
        Assert.Equal(1, c.GetIndex());
        Click(w.selectButton);
        Assert.Equal(1, selected);
        Assert.False(w.gameObject.activeSelf);
    }
}
