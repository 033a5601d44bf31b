using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class GameRecordPlayerTests : WorldTest
{
    [Fact]
    public void GhostMovesBetweenSamplesStopsAtTheEndAndFinishes()
    {
        GameRecordPlayer player = GameRecordPlayer.Init();
        player.SetGyroTarget(new GameObject("Player").AddComponent<GyroTarget>());
        player.SetFinishPoint(new OrientedPoint(new Vector3(0, 0, 30), Quaternion.identity));
        var record = new GameRecord { positionRezolution = 5, angularVelocityRezolution = 20, groundNormalRezolution = 20 };
        record.positions.AddRange(new[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(0, 0, 20) });
        record.angularVelocities.Add(Vector3.right);
        record.groundNormals.Add(Vector3.up);
        int started = 0;
        player.OnStartedPlaying += () => started++;

        Assert.Null(player.LoadGameRecord(new GameRecord("broken"), true, GyroSphereModels.Evo, 5, 5, 5));
        GyroTarget ghost = player.LoadGameRecord(record, true, GyroSphereModels.Evo, 5, 5, 5, "Ghost");
        player.StartPlaying();
        Transform view = Object.FindObjectOfType<VisualEvoView>().transform;
        Engine.Run(3, 0.02f);

        Assert.Equal(new Vector3(0, 0, 4), ghost.position);
        Assert.Equal(16f, ghost.sqrDistanceFromPlayer, 3);
        Engine.Run(20, 0.02f);
        Assert.Equal(new Vector3(0, 0, 20), ghost.position);
        Engine.Run(60, 0.02f);
        Assert.Equal(new Vector3(0, 0, 30), view.position);
        Assert.Equal(1, started);
    }
}
