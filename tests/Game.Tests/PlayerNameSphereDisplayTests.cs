using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class PlayerNameSphereDisplayTests : WorldTest
{
    [Fact]
    public void NameTagSizesToItsName()
    {
        PlayerNameSphereDisplay Tag(string name) => SphereManager.CreateGhostSphere(GyroSphereModels.Evo, 5, 5, 5, name).GetComponentInChildren<PlayerNameSphereDisplay>();
        PlayerNameSphereDisplay shortTag = Tag("Bob"), longTag = Tag("Alexander");

        Engine.Step();

        Assert.Null(Tag(""));
        Assert.Equal("Alexander", longTag.nameLabel.text);
        Assert.Equal((0.3f - 0.08f) / 0.18f, shortTag.bgCenter.transform.localScale.x, 3);
        Assert.Equal((0.9f - 0.08f) / 0.18f, longTag.bgCenter.transform.localScale.x, 3);
        Assert.True(longTag.bgRight.transform.localPosition.x - shortTag.bgRight.transform.localPosition.x > 0.59f);
    }
}
