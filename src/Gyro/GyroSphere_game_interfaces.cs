/*
 * Defines enums for music states, collectable groups and types, and sound emitter kinds, plus the
 * gameplay contract. IGameplay extends ILoadable, so implementers also expose OnLoaded. It groups
 * sphere setup (spawn point, speeds, handling, visual view), camera control, lifecycle calls
 * (Init, Activate, Deactivate, Pause, Respawn, FinishGame) and events for sphere start, death,
 * respawn, checkpoints, spawn points, keys, collectables, finish and collisions.
 */
using CaltaLia;
using System;
using UnityEngine;

namespace Gyro
{
    public enum BackgroundMusicState { Undefined, Garage, Map, PVP, Gameplay }

    public enum CollectableGroups { Group0, Group1, Group2, Group3, Group4 }

    /// <summary>
    /// dummy occupies value 0, so a default CollectableTypes is dummy rather than coin or energy.
    /// </summary>
    public enum CollectableTypes { dummy, coin, energy }

    public enum SoundEmitterType { PushBox, MovingPlatform, PushBall, Trampoline }

    public interface ILoadable
    {
        event Action OnLoaded;
    }

    public interface IGameplay : ILoadable
    {
        void SetInputType(int type);
        void Init();
        void FinishGame();
        void Respawn();

        void SetSpawnPoint(OrientedPoint spawnPoint);

        void Pause(bool state);

        void SetMaxTopSpeed(float value);

        void SetTopSpeed(float value);

        void SetHandling(float value);

        void SetVisualSphereView(VisualSphereView sphereView, int tireLevel, int bodyLevel, int coreLevel);

        /// <summary>
        /// gyroTarget defaults to null, so callers may omit it.
        /// </summary>
        void EnableCamera(bool active, GyroTarget gyroTarget = null);

        void ActivateCamera(bool state);

        void SetCameraMode(CameraOperator.Mode mode);

        void Activate();

        void Deactivate();

        void SetInteractable(bool state);

        void SetStandaloneMode(bool value);

        float GetSphereSpeed();

        GyroTarget GetGyroTarget();

        VisualSphereGameController GetVisualSphereGameController();

        event System.Action OnSphereStart;
        event System.Action OnSphereDeath;
        event System.Action OnSphereRespawned;
        event IGameplayDelegates.CheckpointV2Reached OnCheckpointV2Reached;
        event IGameplayDelegates.CheckpointReached OnCheckpointReached;
        event IGameplayDelegates.SpawnpointReached OnSpawnpointReached;
        event IGameplayDelegates.KeyReached OnKeyReached;
        event IGameplayDelegates.CollectableReached OnCollectableReached;
        event System.Action OnFinishReached;
        event IGameplayDelegates.SphereCollision OnSphereCollision;
    }
}
