/*
 * Groups a slot's upgrade levels for its look with its speed and handling values, as two
 * value-type parts held together in one class.
 */
namespace Gyro
{
    public struct SlotVisualInfo
    {
        public int tireLevel;
        public int bodyLevel;
        public int coreLevel;
    }

    public struct SlotPhysicalInfo
    {
        public float maxTopSpeed;
        public float topSpeed;
        public float handling;
    }

    /// <summary>
    /// How a slot's sphere looks and drives.
    /// </summary>
    public class SlotInfoVO
    {
        public SlotVisualInfo visualInfo;
        public SlotPhysicalInfo physicalInfo;
    }
}
