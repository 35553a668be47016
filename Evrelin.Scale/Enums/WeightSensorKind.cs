namespace Evrelin.Scale.Enums
{
    public enum WeightSensorKind
    {
        None,
        Kern,
        Ads,
        Usb,
        Uart
    }
}
