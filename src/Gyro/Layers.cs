/*
 * Resolves each named physics layer to its index once, when the class is first used, and builds
 * bit masks by setting bit 1 << index for every layer included. PhysicalSphere passes Ground to
 * its grounded check and to its collision filter, and passes MovingObjects to its moving-platform
 * lookup.
 */
using UnityEngine;

namespace Gyro
{
    public static class Layers
    {
        public static int Default = LayerMask.NameToLayer("Default");
        public static int Obstacle = LayerMask.NameToLayer("Obstacle");
        public static int TerrainStatic = LayerMask.NameToLayer("Terrain Static");
        public static int TerrainDynamic = LayerMask.NameToLayer("Terrain Dynamic");
        public static int Enemy = LayerMask.NameToLayer("Enemy");
        public static int GyroSphere = LayerMask.NameToLayer("GyroSphere");
        public static int UI3D = LayerMask.NameToLayer("UI3D");
        public static int UI = LayerMask.NameToLayer("UI");
        public static int UIMap = LayerMask.NameToLayer("UI_Map");
        public static int UIBackground = LayerMask.NameToLayer("UI_Background");
        public static int UI3DGame = LayerMask.NameToLayer("UI3DINGAME");

        /// <summary>
        /// Ground drives both the grounded test and the choice of ground normal, so adding a layer
        /// here changes both at once.
        /// </summary>
        public static LayerMask Ground = (1 << Obstacle) | (1 << TerrainStatic) | (1 << TerrainDynamic);
        public static LayerMask MovingObjects = (1 << TerrainDynamic);

        public static LayerMask UI_ONLY = (1 << UI);
        public static LayerMask UI_AND_UI3D = (1 << UI) | (1 << UI3D);

        /// <summary>
        /// Covers the six gameplay layers and leaves out every UI layer.
        /// </summary>
        public static LayerMask LightCullingMask = (1 << Default) | (1 << Obstacle) | (1 << TerrainStatic) | (1 << TerrainDynamic) | (1 << Enemy) | (1 << GyroSphere);
    }
}
