namespace Gyro
{
    /// <summary>
    /// A UIButton drawn with angled ends; it behaves as any UIButton.
    /// </summary>
    public class UIButtonAngled : UIButton
    {
    }
}
