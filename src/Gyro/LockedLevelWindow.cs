namespace Gyro
{
    public class LockedLevelWindow : UIWindowScreen
    {
    }
}
