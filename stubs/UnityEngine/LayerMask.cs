// Stand-in for the engine's LayerMask (no engine is served here): layer names from TagManager.asset.
namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask mask) => mask.mask;
        public static implicit operator LayerMask(int value) => new LayerMask { mask = value };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : TagManager.Layers.IndexOf(layerName);
    }
}
