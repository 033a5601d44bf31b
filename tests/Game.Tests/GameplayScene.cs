using Gyro;
using UnityEngine;
using static Game.Tests.UiScene;

namespace Game.Tests;

/// <summary>
/// Gameplay built as the start builds it, the sphere resting on ground from z -5 to 95, or at the
/// start of the level given (built here), playing.
/// </summary>
static class GameplayScene
{
    public static Gameplay Play(ILevel level = null)
    {
        var root = new GameObject("Root");
        root.SetActive(false);
        var gameplay = Add<Gameplay>(root.transform, "Gameplay");
        var camera = gameplay.cameraOperator = Add<CameraOperator>(gameplay, "CameraOperator");
        camera.theCamera = Add<Camera>(camera, "Camera");
        var sphere = gameplay.physicalSphere = Add<PhysicalSphere>(gameplay, "PhysicalSphere");
        sphere.gameObject.AddComponent<Rigidbody>();
        sphere.gameObject.AddComponent<SphereCollider>();
        sphere.gyroTarget = gameplay.mainGyroTarget = sphere.gameObject.AddComponent<GyroTarget>();
        sphere.inputProcessor = sphere.gameObject.AddComponent<GameInputProcessor>();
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
    /// Ground, or a trigger with the tag.
    /// </summary>
    public static void Box(Vector3 center, Vector3 size, string tag = null)
    {
        var box = Add<BoxCollider>(null, tag ?? "Ground");
        box.transform.position = center;
        box.size = size;
        box.gameObject.layer = Layers.TerrainStatic;
        box.isTrigger = tag != null;
        box.tag = tag ?? "Untagged";
    }
}
