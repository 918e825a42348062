// Stands in for the platform projects' IDeviceData: the phone's device id (IMEI), one per phone.
using System.Security.Cryptography;
using BookStore.Contracts.Services.General;
using BookStore.Model;

namespace PhoneHost
{
    sealed class DeviceDataService : IDeviceData
    {
        readonly string imei = "35" + RandomNumberGenerator.GetInt32(0, 1000000000).ToString("D9") + RandomNumberGenerator.GetInt32(0, 10000).ToString("D4");

        public DeviceData GetDeviceData() => new DeviceData { DeviceMEMI = imei };
    }
}
