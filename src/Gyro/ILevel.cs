/*
 * Declares the level contract: choose the active key, collectable group and environment, step
 * through Init, ResetLevel, StartLevel, Pause and Destroy, and answer queries about spawn,
 * checkpoint and finish points. Most queries take a Collider, so a caller passes the collider it
 * hit and the level maps it to a point, number or activation state. Because it extends ILoadable,
 * implementers also expose OnLoaded.
 */
using CaltaLia;
using System.Collections.Generic;
using UnityEngine;

namespace Gyro
{
    public interface ILevel : ILoadable
    {
        event ILevelDelegates.SoundEmitterCreated OnSoundEmitterCreated;

        void SetActiveCollectableKey(int difficulty, int levelID);

        void SetActiveCollectableGroup(CollectableGroups collectableGroup, CollectableTypes collectableType);

        void SetEnvironment(int environmentID);

        void Init();
        void ResetLevel();
        void StartLevel();
        void Pause(bool state);
        void Destroy();
        
       

        OrientedPoint GetStartSpawnPoint();

        OrientedPoint GetFinishPoint();

        OrientedPoint GetSpawnpoint(Collider spawnpointCollider);

        int GetSpawnpointNumber(Collider spawnpointCollider);

        void SetSpawnpointActivated(Collider spawnpointCollider, bool state);

        void SetCheckpointActivated(Collider checkpointCollider, bool state);

        int GetCheckpointNumber(Collider checkpointCollider);

        bool[] GetCheckpointsState();

        

        bool IsCheckpointV2Spawnpoint(Collider checkpointCollider);

        OrientedPoint GetCheckpointV2Spawnpoint(Collider checkpointCollider);

        int GetCheckpointV2Number(Collider checkpointCollider);

        void SetCheckpointV2Activated(Collider checkpointCollider, bool state);

        Light GetMainLight();

        /// <summary>
        /// Counts keyed by CollectableTypes, the same dictionary shape that IEconomy.StartRun
        /// accepts.
        /// </summary>
        Dictionary<CollectableTypes, int> GetCollectablesCount();

        /// <summary>
        /// Returns the level key number and sets the key game object inactive
        /// </summary>
        int CollectKey(Collider keyCollider);

        CollectableTypes CollectCollectable(Collider collectableCollider);

        int GetId();

        bool AllCheckpointsActivated();

        void SetAllCheckpointsActivated();
    }
}
