/*
 * Checks that FastestRaceManager keeps, for each pair of ids, only a strictly faster race with its
 * player, sphere model and recorded path, and that a fresh manager gives them back once both it
 * and UserPrefs were saved.
 */
using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class FastestRaceManagerTests : WorldTest
{
    [Fact]
    public void KeepsOnlyAFasterRaceAndReadsItBackAfterASave()
    {
        var manager = new FastestRaceManager();
        manager.Load();
        var record = new GameRecord { sphereModel = GyroSphereModels.Evo, gameTimeInSeconds = 8, positions = { Vector3.one }, angularVelocities = { Vector3.up }, groundNormals = { Vector3.up } };

        Assert.True(manager.OfferRace(1, 1, record, 9000, "Ann"));
        // A tie at 9000 ms does not replace the holder, and 8500 loses to the 8000 already kept.
        Assert.False(manager.OfferRace(1, 1, record, 9000, "Bob"));
        Assert.True(manager.OfferRace(1, 1, record, 8000, "Cy"));
        Assert.False(manager.OfferRace(1, 1, record, 8500, "Di"));
        Assert.Null(manager.GetFastestRace(1, 2));
        manager.Save();
        UserPrefs.Save();
        Engine.Reset();
        manager = new FastestRaceManager();
        manager.Load();

        FastestRace race = manager.GetFastestRace(1, 1);
        Assert.True(race.gameTime == 8000 && race.playerName == "Cy" && race.sphereModel == GyroSphereModels.Evo);
        Assert.Equal(Vector3.one, race.GetGameRecord().positions[0]);
    }
}
