/*
 * Two mission detail types, each holding only a collectable group.
 */
using Gyro;

namespace GyroV1
{
    public class v1_CoinMission
    {
        public CollectableGroups collectableGroup;
    }

    public class v1_EnergyMission
    {
        public CollectableGroups collectableGroup;
    }
}
