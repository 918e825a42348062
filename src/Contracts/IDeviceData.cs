using BookStore.Model;

namespace BookStore.Contracts.Services.General
{
    /// <summary>
    /// Returns a DeviceData, whose only field is DeviceMEMI.
    /// </summary>
    public interface IDeviceData
    {
        DeviceData GetDeviceData();
    }
}
