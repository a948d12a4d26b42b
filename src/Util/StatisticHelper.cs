using System;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Facts about the device and the time, for the feedback the player sends.
    /// </summary>
    public static class StatisticHelper
    {
        public class DeviceInfo
        {
            public string Platform;
            public string OSVersion;
            public string Name;
            public string Country;
        }

        public static DeviceInfo GetDeviceInfo()
        {
            return new DeviceInfo
            {
                Platform = Application.platform.ToString(),
                OSVersion = SystemInfo.operatingSystem,
                Name = Application.productName,
                Country = NativeHelper.GetCountry()
            };
        }

        /// <summary>
        /// Seconds since 1970 (UTC).
        /// </summary>
        public static long GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
