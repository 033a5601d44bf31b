/*
 * Builds a playing Gameplay with GameplayScene.Play and drives it through Engine inputs: tilt via
 * acceleration, and axes for the D-pad. The tests check the order of trigger events, air states on
 * a jump with a hard landing, camera placement after a respawn, and D-pad steering. All of them go
 * through the same Gameplay events and the sphere's GyroTarget state.
 */
using System.Collections.Generic;
using System.Linq;
using Gyro;
using UnityEngine;
using Xunit;
using static Game.Tests.GameplayScene;

namespace Game.Tests;

public class GameplayTests : WorldTest
{
    /// <summary>
    /// GameConfig.INPUT_TYPE is static and the D-pad test switches it to 2, so it is set back to 1
    /// here before the next test runs.
    /// </summary>
    public override void Dispose()
    {
        GameConfig.INPUT_TYPE = 1;
        base.Dispose();
    }

    [Fact]
    public void TiltRollsTheSphereThroughTheTriggersToFinishThenRespawn()
    {
        Gameplay game = Play();
        var events = new List<string>();
        // Every trigger event records the collider's tag, so the list shows which kinds of trigger
        // fired and in what order.
        void Add(Collider c) => events.Add(c.tag);
        game.OnSphereStart += () => events.Add("start");
        game.OnCheckpointV2Reached += Add;
        game.OnCheckpointReached += Add;
        game.OnSpawnpointReached += Add;
        game.OnKeyReached += Add;
        game.OnCollectableReached += Add;
        game.OnFinishReached += () => events.Add(Tags.FINISH);
        var tags = new[] { Tags.CHECKPOINTV2, Tags.CHECKPOINT, Tags.SPAWNPOINT, Tags.LEVEL_KEY, Tags.COLLECTABLE, Tags.FINISH };
        // The triggers are 1 unit deep and sit at z 5, 11, 17, 23, 29 and 35, in tag order. A
        // sphere rolling toward +z meets them in that order.
        for (int i = 0; i < 6; i++)
        {
            Box(new Vector3(0, 1, 5 + i * 6), new Vector3(10, 2, 1), tags[i]);
        }
        Transform sphere = game.physicalSphere.transform, camera = game.cameraOperator.transform;
        // With no tilt, the sphere stays at the default spawn (0, 0.5, 0) and raises no event.
        Engine.Run(60);
        Assert.Empty(events);
        Assert.Equal(new Vector3(0, 0.5f, 0), sphere.position);

        Engine.SetAcceleration(Vector3.up);
        // The loop stops at seven events ("start" plus one per trigger) or after 600 steps,
        // whichever comes first.
        for (int i = 0; i < 600 && events.Count < 7; i++)
        {
            Engine.Step();
        }

        Assert.Equal(tags.Prepend("start"), events);
        Assert.Empty(Engine.exceptions);
        // The camera trails the sphere along z by between 3 and 7 units.
        Assert.InRange(sphere.position.z - camera.position.z, 3, 7);

        var spawn = new OrientedPoint(new Vector3(5, 0.5f, 20), Quaternion.Euler(0, 90, 0));
        game.SetSpawnPoint(spawn);
        game.Respawn();
        Assert.Equal(spawn.position, sphere.position);
        Assert.Equal(spawn.position, game.GetVisualSphereGameController().transform.position);
        Assert.Equal(0, game.GetSphereSpeed());
        // The spawn is turned 90° about y, so it faces +x. The camera sits behind it at x < 3,
        // level with z 20, and looks along +x.
        Assert.True(camera.position.x < 3 && Mathf.Abs(camera.position.z - 20) < 0.1f && camera.forward.x > 0.9f);
    }

    [Fact]
    public void LeavingTheGroundTurnsToAirAndBackAndAHardLandingShakesTheCamera()
    {
        Gameplay game = Play();
        Transform camera = game.cameraOperator.theCamera.transform;
        var hits = new List<Collision>();
        game.OnSphereCollision += hits.Add;
        Engine.Run(3);
        // The only collision so far is the first contact with the ground at spawn, and the camera
        // has no shake offset.
        Assert.Single(hits);
        Assert.Equal(Vector3.zero, camera.localPosition);

        game.physicalSphere.GetComponent<Rigidbody>().velocity = Vector3.up * 8;
        var states = new List<GyroTarget.StatesAir>();
        // Steps until a second collision, which is the landing after the upward launch.
        while (hits.Count == 1)
        {
            Engine.Step(0.02f);
            states.Add(game.mainGyroTarget.stateAir);
        }

        // The air state first turns to AIR_ASCENDING on the seventh sampled step (index 6), and it
        // is descending on the step that lands.
        Assert.Equal(6, states.IndexOf(GyroTarget.StatesAir.AIR_ASCENDING));
        Assert.Equal(GyroTarget.StatesAir.AIR_DESCENDING, states[^1]);
        // The landing's impact speed along the contact normal exceeds 7. Counted as a hard
        // landing, it leaves the camera displaced from its zero local position.
        Assert.True(Vector3.Dot(hits[1].relativeVelocity, hits[1].contacts[0].normal) > 7);
        Assert.NotEqual(Vector3.zero, camera.localPosition);
        Engine.Step(0.02f);
        Assert.Equal(GyroTarget.StatesAir.GROUND, game.mainGyroTarget.stateAir);
    }

    [Fact]
    public void DPadDrivesAndSteers()
    {
        Gameplay game = Play();
        // Input type 2 reads the axes. Vertical alone drives along +z with no sideways speed, and
        // Horizontal then adds speed along +x.
        game.SetInputType(2);
        Engine.SetAxis("Vertical", 1);
        Engine.Run(30);
        Assert.True(game.mainGyroTarget.velocity.z > 1 && game.mainGyroTarget.velocity.x == 0);

        Engine.SetAxis("Horizontal", 1);
        Engine.Run(30);

        Assert.True(game.mainGyroTarget.velocity.x > 1);
    }
}
