namespace Gyro.AnalyticsEvent
{
    public class AnalyticsController
    {
    }
}
