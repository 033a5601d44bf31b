/*
 * Star times are in milliseconds, slowest first. A run earns one star for each threshold it is at
 * or under: 30000 earns three and 60001 none. A time of 0 earns no stars.
 */
using Gyro;
using Xunit;

namespace Game.Tests;

public class LevelDefinitionTests
{
    [Fact]
    public void AStarForEachStarTimeTheRunIsWithin()
    {
        var level = new LevelDefinition { starTimes = new[] { 60000, 45000, 30000 } };
        Assert.Equal(3, level.GetStarsCountForTime(30000));
        Assert.Equal(2, level.GetStarsCountForTime(30001));
        Assert.Equal(1, level.GetStarsCountForTime(60000));
        Assert.Equal(0, level.GetStarsCountForTime(60001));
        Assert.Equal(0, level.GetStarsCountForTime(0));
    }
}
