namespace Gyro
{
    public class HelpGameplayWindow : UIWindowScreen
    {
    }
}
