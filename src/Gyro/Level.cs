/*
 * Builds a level's scene objects as children of this component from deserialized data, then
 * answers gameplay questions about them. SetData must come first; Init then creates the boxes,
 * emitters and light, keeping per-kind collider lists whose index i matches entry i of the
 * matching data array, so lookups map a collider back to its piece through IndexOf. ResetLevel,
 * which Init calls, sizes the reached-state arrays from those lists. ShowPickups recomputes key
 * and collectable visibility whenever the active key, group or type changes. StartLevel and Pause
 * drive the looping sound emitters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// A level built from its data file (Levels/Level{ID}_v{version}): ground boxes, temporary
    /// terrain, trigger boxes for spawnpoints, checkpoints, keys, collectables and the finish,
    /// sound emitters and the main light.
    /// </summary>
    public class Level : MonoBehaviour, ILevel
    {
        /// <summary>
        /// One piece of the file; the fields a kind of piece does not use stay at their defaults.
        /// </summary>
        [Serializable]
        public class Piece
        {
            public Vector3 center;
            public Vector3 size = Vector3.one;
            /// <summary>
            /// Degrees about the vertical axis, used only by GetPose; the box colliders are never
            /// rotated, so they stay axis aligned whatever the yaw.
            /// </summary>
            public float yaw;
            public bool slippery;
            /// <summary>
            /// Read only for V2 checkpoints, through IsCheckpointV2Spawnpoint.
            /// </summary>
            public bool spawn;
            /// <summary>
            /// Used only for temporary pieces, where Init copies it into
            /// TemporaryTerrain.disappearDelay.
            /// </summary>
            public float delay = 1f;
            /// <summary>
            /// Group and type together decide whether a collectable is shown and counted; both must
            /// equal the active pair set by SetActiveCollectableGroup.
            /// </summary>
            public CollectableGroups group;
            public CollectableTypes type;
            /// <summary>
            /// Used only for sound emitters; SoundController loads the clip named after this value.
            /// </summary>
            public SoundEmitterType emitter;
        }

        [Serializable]
        public class LevelData
        {
            /// <summary>
            /// Only the pose of start is used, through GetStartSpawnPoint; unlike finish, no
            /// collider is built for it.
            /// </summary>
            public Piece start = new Piece();
            public Piece finish = new Piece();
            /// <summary>
            /// Euler angles applied to the main light's rotation in Init.
            /// </summary>
            public Vector3 lightAngles = new Vector3(50, 30, 0);
            /// <summary>
            /// The arrays start empty rather than null, so the loops and Select calls in Init
            /// simply do nothing for a kind that has no pieces.
            /// </summary>
            public Piece[] ground = new Piece[0];
            public Piece[] temporary = new Piece[0];
            public Piece[] spawnpoints = new Piece[0];
            public Piece[] checkpoints = new Piece[0];
            public Piece[] checkpointsV2 = new Piece[0];
            public Piece[] keys = new Piece[0];
            public Piece[] collectables = new Piece[0];
            public Piece[] soundEmitters = new Piece[0];
        }

        public event Action OnLoaded;
        public event ILevelDelegates.SoundEmitterCreated OnSoundEmitterCreated;

        private int levelID;
        private int environment;
        private LevelData data;
        private Light mainLight;
        /// <summary>
        /// Entry i is the collider built from data.spawnpoints[i]; the other collider lists pair
        /// with their data arrays the same way. A collider from another level gives IndexOf -1, so
        /// callers must pass this level's own colliders.
        /// </summary>
        private readonly List<Collider> spawnpoints = new List<Collider>();
        private readonly List<Collider> checkpoints = new List<Collider>();
        private readonly List<Collider> checkpointsV2 = new List<Collider>();
        private readonly List<Collider> keys = new List<Collider>();
        private readonly List<Collider> collectables = new List<Collider>();
        private readonly List<TemporaryTerrain> temporaryTerrain = new List<TemporaryTerrain>();
        private readonly List<SoundEmitter> soundEmitters = new List<SoundEmitter>();
        /// <summary>
        /// Null until ResetLevel runs, then one false per collider in the matching list.
        /// </summary>
        private bool[] spawnpointStates, checkpointStates, checkpointV2States;
        /// <summary>
        /// -1 means no key is chosen, and ShowPickups then shows every key.
        /// </summary>
        private int activeKey = -1;
        private CollectableGroups activeGroup;
        private CollectableTypes activeType = CollectableTypes.dummy;

        /// <summary>
        /// Must be called before Init, which reads data.
        /// </summary>
        public void SetData(int levelID, LevelData data)
        {
            this.levelID = levelID;
            this.data = data;
        }

        public void Init()
        {
            foreach (Piece piece in data.ground)
            {
                // Ground is solid, not a trigger; only slippery pieces get a tag.
                AddBox("Ground", piece, Layers.TerrainStatic, piece.slippery ? Tags.SLIPPERY : null, false);
            }
            foreach (Piece piece in data.temporary)
            {
                var terrain = AddBox("TemporaryTerrain", piece, Layers.TerrainStatic, null, false).gameObject.AddComponent<TemporaryTerrain>();
                terrain.disappearDelay = piece.delay;
                temporaryTerrain.Add(terrain);
            }
            // Select is lazy, but AddRange enumerates it at once, so the boxes are built here in
            // file order, and that order becomes the list order.
            spawnpoints.AddRange(data.spawnpoints.Select(piece => AddBox("Spawnpoint", piece, Layers.Default, Tags.SPAWNPOINT, true)));
            checkpoints.AddRange(data.checkpoints.Select(piece => AddBox("Checkpoint", piece, Layers.Default, Tags.CHECKPOINT, true)));
            checkpointsV2.AddRange(data.checkpointsV2.Select(piece => AddBox("CheckpointV2", piece, Layers.Default, Tags.CHECKPOINTV2, true)));
            keys.AddRange(data.keys.Select(piece => AddBox("Key", piece, Layers.Default, Tags.LEVEL_KEY, true)));
            collectables.AddRange(data.collectables.Select(piece => AddBox("Collectable", piece, Layers.Default, Tags.COLLECTABLE, true)));
            // The finish is kept in no list; only its tag identifies it when the sphere enters it.
            AddBox("Finish", data.finish, Layers.Default, Tags.FINISH, true);
            foreach (Piece piece in data.soundEmitters)
            {
                var emitter = AddChild("SoundEmitter", piece.center).AddComponent<SoundEmitter>();
                emitter.type = piece.emitter;
                emitter.audioSource = emitter.GetComponent<AudioSource>();
                emitter.audioSource.loop = true;
                soundEmitters.Add(emitter);
                // Raised once per emitter, before OnLoaded, so subscribers must be attached before
                // Init to register the emitters.
                OnSoundEmitterCreated?.Invoke(emitter);
            }
            mainLight = AddChild("MainLight", Vector3.zero).AddComponent<Light>();
            mainLight.transform.eulerAngles = data.lightAngles;
            mainLight.cullingMask = Layers.LightCullingMask;
            // ResetLevel allocates the state arrays and applies pickup visibility before listeners
            // hear OnLoaded.
            ResetLevel();
            Debug.Log("Level " + levelID + " loaded");
            OnLoaded?.Invoke();
        }

        private GameObject AddChild(string childName, Vector3 position)
        {
            var child = new GameObject(childName);
            // Parenting without keeping the world position, then setting the world position,
            // places the child at the given world point whatever this object's transform is.
            child.transform.SetParent(transform, false);
            child.transform.position = position;
            return child;
        }

        private Collider AddBox(string boxName, Piece piece, int layer, string boxTag, bool trigger)
        {
            var box = AddChild(boxName, piece.center).AddComponent<BoxCollider>();
            box.size = piece.size;
            box.isTrigger = trigger;
            box.gameObject.layer = layer;
            if (boxTag != null)
            {
                box.gameObject.tag = boxTag;
            }
            return box;
        }

        private static OrientedPoint GetPose(Piece piece)
        {
            // Only yaw turns the pose; pitch and roll are always zero.
            return new OrientedPoint(piece.center, Quaternion.Euler(0, piece.yaw, 0));
        }

        public void SetActiveCollectableKey(int difficulty, int levelID)
        {
            // With 3 keys, difficulty 2 and level 4, the key is (2 + 4) % 3 = 0. A negative sum
            // gives a negative remainder, which ShowPickups treats the same as no chosen key.
            activeKey = keys.Count == 0 ? -1 : (difficulty + levelID) % keys.Count;
            ShowPickups();
        }

        public void SetActiveCollectableGroup(CollectableGroups collectableGroup, CollectableTypes collectableType)
        {
            activeGroup = collectableGroup;
            activeType = collectableType;
            ShowPickups();
        }

        /// <summary>
        /// Keys are all shown until one is picked; collectables only in the active group and type.
        /// </summary>
        private void ShowPickups()
        {
            for (int i = 0; i < keys.Count; i++)
            {
                keys[i].gameObject.SetActive(activeKey < 0 || activeKey == i);
            }
            for (int i = 0; i < collectables.Count; i++)
            {
                collectables[i].gameObject.SetActive(IsActiveCollectable(i));
            }
        }

        private bool IsActiveCollectable(int index)
        {
            // Indexes data.collectables with the list index, which relies on both being built in
            // the same order.
            return data.collectables[index].group == activeGroup && data.collectables[index].type == activeType;
        }

        public void SetEnvironment(int environmentID)
        {
            environment = environmentID;
        }

        public void ResetLevel()
        {
            // Fresh arrays clear every reached flag, so a reset level counts no checkpoint or
            // spawnpoint as reached.
            spawnpointStates = new bool[spawnpoints.Count];
            checkpointStates = new bool[checkpoints.Count];
            checkpointV2States = new bool[checkpointsV2.Count];
            temporaryTerrain.ForEach(terrain => terrain.ResetTerrain());
            ShowPickups();
        }

        public void StartLevel()
        {
            // Play starts each looping clip from its beginning; Pause below resumes from where it
            // stopped.
            soundEmitters.ForEach(emitter => emitter.audioSource.Play());
        }

        public void Pause(bool state)
        {
            foreach (SoundEmitter emitter in soundEmitters)
            {
                if (state)
                {
                    emitter.audioSource.Pause();
                }
                else
                {
                    emitter.audioSource.UnPause();
                }
            }
        }

        public void Destroy()
        {
            // The one-argument call resolves to the inherited static Object.Destroy, not to this
            // method; Unity removes the object and its children at the end of the frame.
            Destroy(gameObject);
        }

        public OrientedPoint GetStartSpawnPoint()
        {
            return GetPose(data.start);
        }

        public OrientedPoint GetFinishPoint()
        {
            return GetPose(data.finish);
        }

        public OrientedPoint GetSpawnpoint(Collider spawnpointCollider)
        {
            // For the second spawnpoint collider, IndexOf gives 1, so the pose comes from
            // data.spawnpoints[1].
            return GetPose(data.spawnpoints[spawnpoints.IndexOf(spawnpointCollider)]);
        }

        /// <summary>
        /// Spawnpoints count from 1: the run itself starts at spawnpoint 0.
        /// </summary>
        public int GetSpawnpointNumber(Collider spawnpointCollider)
        {
            return spawnpoints.IndexOf(spawnpointCollider) + 1;
        }

        public void SetSpawnpointActivated(Collider spawnpointCollider, bool state)
        {
            spawnpointStates[spawnpoints.IndexOf(spawnpointCollider)] = state;
        }

        public void SetCheckpointActivated(Collider checkpointCollider, bool state)
        {
            checkpointStates[checkpoints.IndexOf(checkpointCollider)] = state;
        }

        public int GetCheckpointNumber(Collider checkpointCollider)
        {
            // Counts from 0, unlike GetSpawnpointNumber, so V2 numbering can continue at
            // checkpoints.Count.
            return checkpoints.IndexOf(checkpointCollider);
        }

        public bool[] GetCheckpointsState()
        {
            // Returns a copy, so callers cannot change the level's own flags through it.
            return (bool[])checkpointStates.Clone();
        }

        public bool IsCheckpointV2Spawnpoint(Collider checkpointCollider)
        {
            return data.checkpointsV2[checkpointsV2.IndexOf(checkpointCollider)].spawn;
        }

        public OrientedPoint GetCheckpointV2Spawnpoint(Collider checkpointCollider)
        {
            return GetPose(data.checkpointsV2[checkpointsV2.IndexOf(checkpointCollider)]);
        }

        /// <summary>
        /// V2 checkpoints are numbered after the ordinary ones, as the player meets them.
        /// </summary>
        public int GetCheckpointV2Number(Collider checkpointCollider)
        {
            return checkpoints.Count + checkpointsV2.IndexOf(checkpointCollider);
        }

        public void SetCheckpointV2Activated(Collider checkpointCollider, bool state)
        {
            checkpointV2States[checkpointsV2.IndexOf(checkpointCollider)] = state;
        }

        public Light GetMainLight()
        {
            return mainLight;
        }

        public Dictionary<CollectableTypes, int> GetCollectablesCount()
        {
            var count = new Dictionary<CollectableTypes, int>();
            for (int i = 0; i < collectables.Count; i++)
            {
                if (IsActiveCollectable(i))
                {
                    // Only activeType is ever counted, so the dictionary holds at most one key,
                    // and it is empty when no collectable matches.
                    count[activeType] = count.TryGetValue(activeType, out int n) ? n + 1 : 1;
                }
            }
            return count;
        }

        public int CollectKey(Collider keyCollider)
        {
            keyCollider.gameObject.SetActive(false);
            // The key is hidden first; the returned index pairs with data.keys and with activeKey.
            return keys.IndexOf(keyCollider);
        }

        public CollectableTypes CollectCollectable(Collider collectableCollider)
        {
            collectableCollider.gameObject.SetActive(false);
            return data.collectables[collectables.IndexOf(collectableCollider)].type;
        }

        public int GetId()
        {
            return levelID;
        }

        public bool AllCheckpointsActivated()
        {
            // All returns true for an empty array, so a level with no checkpoints of either kind
            // counts as fully activated.
            return checkpointStates.All(state => state) && checkpointV2States.All(state => state);
        }

        public void SetAllCheckpointsActivated()
        {
            // The null check leaves the arrays null if ResetLevel has not run; otherwise each
            // keeps its length with every entry set to true.
            checkpointStates = checkpointStates?.Select(state => true).ToArray();
            checkpointV2States = checkpointV2States?.Select(state => true).ToArray();
        }
    }
}
