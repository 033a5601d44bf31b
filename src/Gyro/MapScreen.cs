namespace Gyro
{
    public class MapScreen : UIWindowScreen
    {
    }
}
