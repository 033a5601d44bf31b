namespace Gyro
{
    /// <summary>
    /// Arena N is envN.
    /// </summary>
    public enum GyroSphereEnvironments { env1 = 1, env2, env3, env4, env5 }
}
