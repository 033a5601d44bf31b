using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class GameRecorderTests : WorldTest
{
    [Fact]
    public void RecorderSamplesAtItsResolutions()
    {
        GameRecorder recorder = GameRecorder.Init();
        var target = new GameObject("Target").AddComponent<GyroTarget>();
        recorder.SetGyroTarget(target);
        recorder.StartRecording();

        for (int i = 0; i < 50; i++)
        {
            target.position = new Vector3(i, 0, 0);
            Engine.Step(0.02f);
        }
        recorder.PauseRecording();
        Engine.Run(10, 0.02f);

        GameRecord record = recorder.GetGameRecord();
        Assert.Equal(10, record.positions.Count);
        Assert.Equal(new Vector3(45, 0, 0), record.positions[9]);
        Assert.Equal(3, record.angularVelocities.Count);
        Assert.Equal(3, record.groundNormals.Count);
    }
}
