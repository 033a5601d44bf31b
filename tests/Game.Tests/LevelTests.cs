/*
 * Loads level 1 and drives its checkpoint, key, collectable, reset and destroy rules through
 * ILevel. Level 2 is then loaded under GameplayScene.Play to show that temporary terrain drops
 * away under a rolling sphere and comes back on reset. A sphere destroyed before the level starts
 * is checked to get no terrain updates.
 */
using System.Collections.Generic;
using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class LevelTests : WorldTest
{
    /// <summary>
    /// Returns the collider on the index-th object with the tag, in the order
    /// FindGameObjectsWithTag returns them.
    /// </summary>
    static Collider Find(string tag, int index = 0) => GameObject.FindGameObjectsWithTag(tag)[index].GetComponent<Collider>();

    [Fact]
    public void Level1CheckpointsCompleteItPickupsFollowTheActiveKeyAndGroupAndAResetStartsOver()
    {
        ILevel level = ResourceHandler.LoadLevel(1, 1);
        var emitters = new List<SoundEmitter>();
        bool loaded = false;
        level.OnSoundEmitterCreated += emitters.Add;
        level.OnLoaded += () => loaded = true;
        level.Init();
        Collider first = Find(Tags.CHECKPOINT), second = Find(Tags.CHECKPOINT, 1), v2 = Find(Tags.CHECKPOINTV2), key = Find(Tags.LEVEL_KEY);

        Assert.True(loaded);
        // The v2 checkpoint also counts as a spawnpoint and carries number 2.
        Assert.True(level.IsCheckpointV2Spawnpoint(v2));
        Assert.Equal(2, level.GetCheckpointV2Number(v2));
        level.StartLevel();
        level.Pause(true);
        // The level creates exactly one sound emitter, and pausing leaves its audio stopped.
        Assert.False(Assert.Single(emitters).audioSource.isPlaying);

        level.SetCheckpointActivated(second, true);
        // States are kept per checkpoint index, not in order of activation. Activating the second
        // one first gives [false, true].
        Assert.Equal(new[] { false, true }, level.GetCheckpointsState());
        level.SetCheckpointActivated(first, true);
        Assert.False(level.AllCheckpointsActivated());
        level.SetCheckpointV2Activated(v2, true);
        // Both plain checkpoints are not enough until the v2 checkpoint is active too.
        Assert.True(level.AllCheckpointsActivated());

        level.SetActiveCollectableKey(0, 1);
        level.CollectKey(key);
        Assert.False(key.gameObject.activeSelf);
        Assert.Null(GameObject.FindWithTag(Tags.COLLECTABLE));
        // Collecting the key hides it. Still, no collectable exists and the count dictionary stays
        // empty until a group is made active.
        Assert.Empty(level.GetCollectablesCount());
        level.SetActiveCollectableGroup(CollectableGroups.Group0, CollectableTypes.coin);
        Assert.Equal(1, level.GetCollectablesCount()[CollectableTypes.coin]);
        Collider coin = Find(Tags.COLLECTABLE);
        level.CollectCollectable(coin);
        Assert.False(coin.gameObject.activeSelf);

        level.ResetLevel();
        Assert.False(level.AllCheckpointsActivated());
        // Reset clears every checkpoint state and brings back the collected key and coin.
        Assert.True(key.gameObject.activeSelf && coin.gameObject.activeSelf);
        level.SetCheckpointActivated(first, true);
        level.SetCheckpointActivated(second, true);
        Assert.False(level.AllCheckpointsActivated());
        // SetAllCheckpointsActivated also covers the v2 checkpoint, which the two plain
        // activations above leave out.
        level.SetAllCheckpointsActivated();
        Assert.True(level.AllCheckpointsActivated());

        level.Destroy();
        Engine.Step();
        Assert.Null(GameObject.FindWithTag(Tags.FINISH));
        // Destroy removes the level's objects after a step, and level 1, stage 2 loads as null.
        Assert.Null(ResourceHandler.LoadLevel(1, 2));
    }

    [Fact]
    public void TemporaryTerrainFallsAwayUnderTheSphereAndIsBackAfterReset()
    {
        // A sphere destroyed before (as by a scene reload) hears no more of the terrain.
        var old = new GameObject("OldSphere", typeof(Rigidbody), typeof(SphereCollider));
        // The object is kept inactive while the sphere's gyroTarget is wired, so it is set before
        // the components are enabled.
        old.SetActive(false);
        var oldTarget = old.AddComponent<GyroTarget>();
        old.AddComponent<PhysicalSphere>().gyroTarget = oldTarget;
        old.SetActive(true);
        Object.DestroyImmediate(old);
        // A marker value: if the destroyed sphere's target still heard the terrain, its ground
        // normal would be overwritten.
        oldTarget.groundNormal = Vector3.down;
        ILevel level = ResourceHandler.LoadLevel(2, 1);
        GameplayScene.Play(level);
        var terrain = Object.FindObjectOfType<TemporaryTerrain>().gameObject;
        Engine.SetAcceleration(new Vector3(0, 1, 0));
        // The sphere rolls forward until the terrain deactivates or 600 steps pass.
        for (int i = 0; i < 600 && terrain.activeSelf; i++)
        {
            Engine.Step();
        }

        Assert.False(terrain.activeSelf);
        Assert.Equal(Vector3.down, oldTarget.groundNormal);
        level.ResetLevel();
        Assert.True(terrain.activeSelf);
    }
}
