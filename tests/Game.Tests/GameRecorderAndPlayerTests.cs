/*
 * Records a moving target with GameRecorder, then replays the record as a ghost with
 * GameRecordPlayer. Fifty steps of 0.02 s give ten position samples, one every fifth step, and
 * fewer angular-velocity and ground-normal samples. A broken record loads as null. A good record
 * yields a ghost that follows the samples. After the last sample, the visual view goes on to the
 * finish point.
 */
using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class GameRecorderAndPlayerTests : WorldTest
{
    [Fact]
    public void RecorderSamplesAtItsResolutionsAndThePlayerReplaysItAsAGhost()
    {
        GameRecorder recorder = GameRecorder.Init();
        var target = new GameObject("Player").AddComponent<GyroTarget>();
        recorder.SetGyroTarget(target);
        recorder.StartRecording();
        // The target moves one unit along z per step. Step i therefore has z = i, so each sample's
        // position shows which step took it.
        for (int i = 0; i < 50; i++)
        {
            target.position = Vector3.forward * i;
            Engine.Step(0.02f);
        }
        recorder.PauseRecording();
        // While paused, these ten steps add no samples, so the counts below still describe only
        // the fifty recorded steps.
        Engine.Run(10, 0.02f);
        GameRecord record = recorder.GetGameRecord();
        Assert.Equal(10, record.positions.Count);
        // Samples were taken at i = 0, 5, …, 45, so the tenth sample (index 9) is forward × 45.
        Assert.Equal(Vector3.forward * 45, record.positions[9]);
        Assert.Equal(3, record.angularVelocities.Count);
        Assert.Equal(3, record.groundNormals.Count);

        GameRecordPlayer player = GameRecordPlayer.Init();
        player.SetGyroTarget(target);
        player.SetFinishPoint(new OrientedPoint(Vector3.forward * 60, Quaternion.identity));
        // A record built from an unparsable string loads as null, and no ghost is returned.
        Assert.Null(player.LoadGameRecord(new GameRecord("broken"), true, GyroSphereModels.Evo, 5, 5, 5));
        GyroTarget ghost = player.LoadGameRecord(record, true, GyroSphereModels.Evo, 5, 5, 5, "Ghost");
        player.StartPlaying();
        Transform view = Object.FindObjectOfType<VisualEvoView>().transform;
        Engine.Run(3, 0.02f);
        Assert.Equal(Vector3.forward * 2, ghost.position);
        Engine.Run(50, 0.02f);
        Assert.Equal(Vector3.forward * 45, ghost.position);
        Engine.Run(60, 0.02f);
        // After the last sample at z 45, the visual view keeps going to the finish point at z 60
        // set above.
        Assert.Equal(Vector3.forward * 60, view.position);
    }
}
