/*
 * Builds a horizontal scroll of three sphere items between two paddings and drives the display
 * that controls it. The test checks that requested indexes clamp to the item range and that each
 * arrow button turns off at its end. It also checks that a button step and a free fling both end
 * centred on an item.
 */
using System.Linq;
using CaltaLia;
using Gyro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.UiScene;

namespace Game.Tests;

public class SphereModelDisplayTests : WorldTest
{
    [Fact]
    public void IndexClampButtonsAndSnapAfterDrag()
    {
        var canvas = InactiveCanvas();
        var d = Add<SphereModelDisplay>(canvas, "Display");
        var scroll = Add<ScrollRect>(d, "Scroll");
        d.controller = scroll.gameObject.AddComponent<ScrollRectController>();
        d.controller.scrollRect = scroll;
        scroll.viewport = Add<RectTransform>(scroll, "Viewport");
        scroll.viewport.sizeDelta = new Vector2(300f, 100f);
        RectTransform content = scroll.content = Add<HorizontalLayoutGroup>(scroll.viewport, "Content").GetComponent<RectTransform>();
        content.anchorMin = content.anchorMax = content.pivot = new Vector2(0f, 0.5f);
        d.leftPadding = Add<RectTransform>(content, "LeftPadding");
        d.targets = Enumerable.Range(0, 3).Select(i => Add<SphereSelectScrollItem>(content, "Item" + i)).ToArray();
        d.rightPadding = Add<RectTransform>(content, "RightPadding");
        d.leftButton = Add<Button>(d, "Left");
        d.rightButton = Add<Button>(d, "Right");
        d.leftButton.onClick.AddListener(d.GoLeft);
        d.rightButton.onClick.AddListener(d.GoRight);
        canvas.gameObject.SetActive(true);
        // One step after activation lets the components start before any index is set.
        Engine.Step();

        // Out-of-range indexes clamp: 7 gives 2, the last item, and -3 gives 0.
        d.SetIndex(7);
        Assert.Equal(2, d.GetIndex());
        Assert.False(d.rightButton.interactable);
        Assert.True(d.leftButton.interactable);
        d.SetIndex(-3);
        Assert.Equal(0, d.GetIndex());
        Assert.False(d.leftButton.interactable);

        // From index 0 the right button moves one item, and thirty steps finish the scroll with
        // item 1 centred.
        Click(d.rightButton);
        Engine.Run(30);
        Assert.Equal(1, d.GetIndex());
        Assert.Equal(0f, d.targets[1].distanceToCenter, 2);

        // A leftward fling carries the content toward later items; once it slows, the display
        // snaps onto item 2.
        scroll.velocity = new Vector2(-250f, 0f);
        Engine.Run(200);
        Assert.Equal(2, d.GetIndex());
        Assert.Equal(0f, d.targets[2].distanceToCenter, 2);
    }
}
