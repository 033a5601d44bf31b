/*
 * A ghost sphere created with a name carries a name tag that shows the name after a step. One
 * created with an empty name has no tag component at all.
 */
using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class PlayerNameSphereDisplayTests : WorldTest
{
    [Fact]
    public void NameTagShowsTheNameAndAnEmptyNameHasNoTag()
    {
        PlayerNameSphereDisplay Tag(string name) => SphereManager.CreateGhostSphere(GyroSphereModels.Evo, 5, 5, 5, name).GetComponentInChildren<PlayerNameSphereDisplay>();
        PlayerNameSphereDisplay tag = Tag("Alexander");

        Engine.Step();

        Assert.Null(Tag(""));
        Assert.Equal("Alexander", tag.nameLabel.text);
    }
}
