namespace BookStore.Model
{
    /// <summary>
    /// The object that IDeviceData.GetDeviceData returns.
    /// </summary>
    public class DeviceData
    {
        public string DeviceMEMI { get; set; }
    }
}
