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
            GameObject bodyObject = new GameObject("Body");
            bodyObject.AddComponent<MeshFilter>();
            bodyObject.AddComponent<MeshRenderer>();
            body = bodyObject.transform;
            body.SetParent(transform, false);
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
