using TMPro;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The look of a sphere (placeholder art): a body that rolls and, for a named sphere, a name
    /// tag above it. Each model has its own view type.
    /// </summary>
    public class VisualSphereView : MonoBehaviour
    {
        public Transform body;
        public int tireLevel;
        public int bodyLevel;
        public int coreLevel;

        public void Init(bool useHCMaterial, string playerName)
        {
            body = Child("Body", transform, typeof(MeshFilter), typeof(MeshRenderer)).transform;

            if (!string.IsNullOrEmpty(playerName))
            {
                GameObject nameTag = new GameObject("NameTag");
                nameTag.SetActive(false);
                nameTag.transform.SetParent(transform, false);
                nameTag.transform.localPosition = Vector3.up * 0.8f;
                var display = nameTag.AddComponent<PlayerNameSphereDisplay>();
                display.name = playerName;
                display.container = Child("Container", nameTag.transform);
                display.bgLeft = Child("BgLeft", display.container.transform, typeof(SpriteRenderer));
                display.bgCenter = Child("BgCenter", display.container.transform, typeof(SpriteRenderer));
                display.bgRight = Child("BgRight", display.container.transform, typeof(SpriteRenderer));
                display.nameLabel = Child("Label", display.container.transform, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
                // World units: a character is 0.1 wide, about the size of the background pieces.
                display.nameLabel.fontSize = 0.2f;
                nameTag.SetActive(true);
            }
        }

        static GameObject Child(string name, Transform parent, params System.Type[] components)
        {
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(parent, false);
            return child;
        }

        public void SetLevels(int tireLevel, int bodyLevel, int coreLevel)
        {
            this.tireLevel = tireLevel;
            this.bodyLevel = bodyLevel;
            this.coreLevel = coreLevel;
        }

        public virtual System.Type GetGameControllerType()
        {
            return typeof(VisualSphereGameController);
        }
    }
}
