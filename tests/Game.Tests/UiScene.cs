using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests;

/// <summary>
/// Builds UI as a scene holds it: objects under a canvas that stays inactive until they are wired.
/// </summary>
static class UiScene
{
    public static T Add<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform, false);
        return go.AddComponent<T>();
    }

    public static Canvas InactiveCanvas()
    {
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        canvas.gameObject.SetActive(false);
        return canvas;
    }

    public static void Click(Component button) => button.GetComponent<Button>().onClick.Invoke();
}
