namespace Gyro
{
    public class LevelDetailsWindow : UIWindowScreen
    {
    }
}
