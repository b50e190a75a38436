/// <summary>
/// Asks Unity for the device advertising identifier and stores it in AdvertisingId. The value stays
/// empty until the asynchronous callback runs.
/// </summary>
public class DeviceStatus 
{
    public string AdvertisingId = string.Empty;

    public void Status()
    {
        bool needEval = UnityEngine.Application.RequestAdvertisingIdentifierAsync(
            (advertisingId, trackingEnabled, error) => { AdvertisingId = advertisingId; }
        );
    }
}
