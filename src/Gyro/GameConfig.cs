namespace Gyro
{
    public static class GameConfig
    {
        //INPUT - type to give impulse to the gyroball (1 = Touch screen gyroscope, otherwise D-Pad)
        public static int INPUT_TYPE = 1;

        // Ball
        public static float BALL_MASS = 5;
        public static float BALL_DRAG = 0.1f;

        // Camera
        public static float CAMERA_DISTANCE = 3.8f;
        public static float CAMERA_DISTANCE_MAX = 10f;
        public static float CAMERA_ANGLE_VERTICAL = 16;
        public static float CAMERA_VERTICAL_OFFSET = -0.5f;

        // Mouse/Gyro Sphere Config
        public static float FORCE_POWER = 3.5f;
        public static float FORCE_POWER_AIR = 0.4f;
        public static float TORQUE_POWER_AIR = 0.3f;

        // Mouse Sphere Config
        public static float FORCE_POWER_SLIPPERY = 0.25f;
        public static float TORQUE_POWER_SLIPPERY = 1.5f;
        public static float TOPSPEED_MIN = 15;
        public static float TOPSPEED_MAX = 22;
        public static float HANDLING_MIN = 0.8f;
        public static float HANDLING_MAX = 1.5f;
    }
}
