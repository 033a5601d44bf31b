using System.Collections.Generic;
using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class GameplayTests : WorldTest
{
    public override void Dispose()
    {
        GameConfig.INPUT_TYPE = 1;
        base.Dispose();
    }

    [Fact]
    public void TiltRollsTheSphereAlongTheTrackThroughCheckpointToFinish()
    {
        Gameplay gameplay = GameplayScene.Play();
        GameplayScene.Box(new Vector3(0, 1, 10), new Vector3(10, 2, 1), Tags.CHECKPOINT);
        GameplayScene.Box(new Vector3(0, 1, 40), new Vector3(10, 2, 1), Tags.FINISH);
        var events = new List<string>();
        gameplay.OnSphereStart += () => events.Add("start");
        gameplay.OnCheckpointReached += c => events.Add("checkpoint");
        gameplay.OnFinishReached += () => events.Add("finish");
        Transform sphere = gameplay.physicalSphere.transform, camera = gameplay.cameraOperator.theCamera.transform;

        Engine.SetAcceleration(new Vector3(0, 1, 0));
        for (int i = 0; i < 600 && !events.Contains("finish"); i++)
        {
            Engine.Step();
        }

        Assert.Equal(new[] { "start", "checkpoint", "finish" }, events);
        Assert.Empty(Engine.exceptions);
        Assert.True(Mathf.Abs(sphere.position.y - 0.5f) < 0.01f && Mathf.Abs(sphere.position.x) < 0.01f);
        Assert.True(sphere.GetComponent<Rigidbody>().angularVelocity.x > 1f);
        Assert.InRange(sphere.position.z - camera.position.z, 3f, 7f);
        Assert.InRange(camera.position.y, 0.6f, 2f);
    }

    [Fact]
    public void NoInputAtRestLeavesTheSphereStill()
    {
        Gameplay gameplay = GameplayScene.Play();
        gameplay.OnSphereStart += () => Assert.Fail("started");

        Engine.Run(120);

        Assert.True((gameplay.physicalSphere.transform.position - new Vector3(0, 0.5f, 0)).magnitude < 0.01f);
        Assert.Equal(0f, gameplay.GetSphereSpeed(), 2);
    }

    [Fact]
    public void LeavingTheGroundTurnsToAirAfterTheThresholdAndBack()
    {
        Gameplay gameplay = GameplayScene.Play();
        gameplay.physicalSphere.GetComponent<Rigidbody>().velocity = Vector3.up * 6;
        var states = new List<GyroTarget.StatesAir>();

        for (int i = 0; i < 100; i++)
        {
            Engine.Step(0.02f);
            states.Add(gameplay.mainGyroTarget.stateAir);
        }

        Assert.Equal(6, states.IndexOf(GyroTarget.StatesAir.AIR_ASCENDING));
        Assert.True(states.IndexOf(GyroTarget.StatesAir.AIR_DESCENDING) > 20);
        Assert.Equal(GyroTarget.StatesAir.GROUND, states[99]);
    }

    [Fact]
    public void TriggersReachGameplayEvents()
    {
        Gameplay gameplay = GameplayScene.Play();
        var reached = new List<string>();
        void Add(Collider c) => reached.Add(c.tag);
        gameplay.OnCheckpointV2Reached += Add;
        gameplay.OnCheckpointReached += Add;
        gameplay.OnSpawnpointReached += Add;
        gameplay.OnKeyReached += Add;
        gameplay.OnCollectableReached += Add;
        gameplay.OnFinishReached += () => reached.Add(Tags.FINISH);
        var tags = new[] { Tags.CHECKPOINTV2, Tags.CHECKPOINT, Tags.SPAWNPOINT, Tags.LEVEL_KEY, Tags.COLLECTABLE, Tags.FINISH };
        foreach (string tag in tags)
        {
            GameplayScene.Box(new Vector3(0, 0.5f, 0), Vector3.one, tag);
        }

        Engine.Run(10);

        Assert.Equal(tags, reached);
    }

    [Fact]
    public void RespawnPlacesSphereAndCameraAtTheSpawnPoint()
    {
        Gameplay gameplay = GameplayScene.Play();
        int respawns = 0;
        gameplay.OnSphereRespawned += () => respawns++;
        Engine.SetAcceleration(new Vector3(0, 1, 0));
        Engine.Run(60);
        var spawn = new OrientedPoint(new Vector3(5, 0.5f, 20), Quaternion.Euler(0, 90, 0));

        gameplay.SetSpawnPoint(spawn);
        gameplay.Respawn();

        Transform sphere = gameplay.physicalSphere.transform, camera = gameplay.cameraOperator.transform;
        Assert.Equal(spawn.position, sphere.position);
        Assert.Equal(Vector3.zero, sphere.GetComponent<Rigidbody>().velocity);
        Assert.Equal(spawn.position, gameplay.GetVisualSphereGameController().transform.position);
        Assert.InRange(camera.position.x, 0f, 3f);
        Assert.InRange(camera.position.z, 19.9f, 20.1f);
        Assert.InRange(camera.forward.x, 0.9f, 1f);
        Assert.Equal(1, respawns);
    }

    [Fact]
    public void HardCollisionShakesTheCameraAndDropsParticlesSoftOneDoesNot()
    {
        Gameplay gameplay = GameplayScene.Play();
        Transform camera = gameplay.cameraOperator.theCamera.transform;
        var hits = new List<Collision>();
        gameplay.OnSphereCollision += hits.Add;
        Engine.Run(3);
        Assert.Single(hits);
        Assert.Empty(Object.FindObjectsOfType<PlaceholderParticle>());
        Assert.Equal(Vector3.zero, camera.localPosition);

        gameplay.physicalSphere.transform.position = new Vector3(0, 4, 0);
        while (hits.Count == 1)
        {
            Engine.Step();
        }

        Assert.True(Vector3.Dot(hits[1].relativeVelocity, hits[1].contacts[0].normal) > 8f);
        Assert.Equal(2, Object.FindObjectsOfType<PlaceholderParticle>().Length);
        Assert.NotEqual(Vector3.zero, camera.localPosition);
        Engine.Run(90);
        Assert.Empty(Object.FindObjectsOfType<PlaceholderParticle>());
        Assert.Equal(Vector3.zero, camera.localPosition);
    }

    [Fact]
    public void DPadDrivesAndSteers()
    {
        Gameplay gameplay = GameplayScene.Play();
        gameplay.SetInputType(2);
        Engine.SetAxis("Vertical", 1);
        Engine.Run(30);
        Assert.True(gameplay.mainGyroTarget.velocity.z > 1f && Mathf.Abs(gameplay.mainGyroTarget.velocity.x) < 0.01f);

        Engine.SetAxis("Horizontal", 1);
        Engine.Run(30);

        Assert.True(gameplay.mainGyroTarget.velocity.x > 1f);
    }

    [Fact]
    public void ShiftVChangesCameraModeAndInputFollows()
    {
        Gameplay gameplay = GameplayScene.Play();
        Engine.SetKey(KeyCode.LeftShift, true);
        Engine.SetKey(KeyCode.V, true);
        Engine.SetAcceleration(new Vector3(0, 1, 0));

        Engine.Run(60);

        Assert.True(gameplay.cameraOperator.RestrictPlayerControl());
        Assert.Equal(0f, gameplay.GetSphereSpeed(), 2);

        Engine.SetKey(KeyCode.V, false);
        Engine.Step();
        Engine.SetKey(KeyCode.V, true);
        Engine.Run(60);

        Assert.True(gameplay.physicalSphere.allowInput);
        Assert.True(gameplay.GetSphereSpeed() > 1f);
    }
}
