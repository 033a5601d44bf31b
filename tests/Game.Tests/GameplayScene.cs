using Gyro;
using UnityEngine;

namespace Game.Tests;

/// <summary>
/// The Gameplay object as the start builds it (wired under an inactive root, then activated), and
/// track boxes.
/// </summary>
static class GameplayScene
{
    public static T Add<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The sphere rests at the spawn point on ground from z -5 to 95 (top at y 0), or at the start
    /// of the level given (built here), the run started.
    /// </summary>
    public static Gameplay Play(ILevel level = null)
    {
        var root = new GameObject("Root");
        root.SetActive(false);
        var gameplay = Add<Gameplay>(root.transform, "Gameplay");
        gameplay.cameraOperator = Add<CameraOperator>(gameplay, "CameraOperator");
        gameplay.cameraOperator.theCamera = Add<Camera>(gameplay.cameraOperator, "Camera");
        var sphere = Add<PhysicalSphere>(gameplay, "PhysicalSphere");
        sphere.gameObject.AddComponent<Rigidbody>();
        sphere.gameObject.AddComponent<SphereCollider>();
        sphere.gyroTarget = gameplay.mainGyroTarget = sphere.gameObject.AddComponent<GyroTarget>();
        sphere.inputProcessor = sphere.gameObject.AddComponent<GameInputProcessor>();
        gameplay.physicalSphere = sphere;
        root.SetActive(true);
        gameplay.Init();
        Engine.Step();
        if (level == null)
        {
            Box(new Vector3(0, -0.5f, 45), new Vector3(10, 1, 100));
        }
        level?.Init();
        gameplay.SetSpawnPoint(level?.GetStartSpawnPoint() ?? new OrientedPoint(new Vector3(0, 0.5f, 0), Quaternion.identity));
        gameplay.Respawn();
        gameplay.Activate();
        gameplay.SetInteractable(true);
        return gameplay;
    }

    /// <summary>
    /// Solid ground on the "Terrain Static" layer, or a trigger with the tag.
    /// </summary>
    public static BoxCollider Box(Vector3 center, Vector3 size, string tag = null)
    {
        var box = Add<BoxCollider>(null, tag ?? "Ground");
        box.transform.position = center;
        box.size = size;
        box.gameObject.layer = Layers.TerrainStatic;
        box.isTrigger = tag != null;
        box.tag = tag ?? "Untagged";
        return box;
    }
}
