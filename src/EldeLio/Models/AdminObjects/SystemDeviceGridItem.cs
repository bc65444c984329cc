/*
 * Holds one flat row of a system device grid, joining account, device, sensor point and gateway
 * point data. Each property is a plain settable value with no logic. Display text and raw codes
 * sit side by side, such as AccountStatusDescription with AccountStatus and
 * AccountVerticalDescription with AccountVertical. Most readings come paired with a date, as
 * LastTempValue is with LastTempDate and BatteryLevel with BatteryLevelDate. Because every
 * DateTime here is non-nullable, a date that is never set reads as DateTime.MinValue rather than
 * null.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class SystemDeviceGridItem
    {
        public long AccountContainerPKey { get; set; }
        public string AccountTypeDisplay { get; set; }
        public string AccountDescription { get; set; }
        public string OrgName { get; set; }
        public string ParentContainerDescription { get; set; }
        public bool IsStandard { get; set; }
        public bool IsTasks { get; set; }
        public bool IsHAACP { get; set; }
        public bool IsTransport { get; set; }
        public bool IsObmeTro { get; set; }
        public bool IsMaps { get; set; }
        public string AccountStatusDescription { get; set; }
        public string AccountVerticalDescription { get; set; }
        public long Device { get; set; }
        public string DeviceHex { get; set; }
        public DateTime CreateDate { get; set; }
        public string DeviceTypeDesc { get; set; }
        public bool IsActive { get; set; }
        public bool IsInstalled { get; set; }
        public long SPointPKey { get; set; }
        public string SPDescription { get; set; }
        /// <summary>
        /// Nullable, as SPoint.Services is; SPoint.GetServices reads a null set of services as
        /// Temperature.
        /// </summary>
        public ESPointServices? SPointServices { get; set; }
        public DateTime LastUploadDate { get; set; }
        public int SoftwareVersion { get; set; }
        public DateTime SoftwareVersionDate { get; set; }
        public short BatteryLevel { get; set; }
        public DateTime BatteryLevelDate { get; set; }
        public float LastTempValue { get; set; }
        public DateTime LastTempDate { get; set; }
        public short LastDefrostState { get; set; }
        public short LastTemperatureState { get; set; }
        public bool AlertIsProcessed { get; set; }
        public short LastTempStateDetail { get; set; }
        public short AlertState { get; set; }
        public float LastSmoothTemp { get; set; }
        public int SmoothRecalcRecordID { get; set; }
        public DateTime SmoothRecalcFrom { get; set; }
        public bool SmoothRecalcNeeded { get; set; }
        public float LastPassTempValue { get; set; }
        public DateTime LastPassTempDate { get; set; }
        public short LastHumidity { get; set; }
        public int GPointPKey { get; set; }
        public string GPointDescription { get; set; }
        public long AdminGatewayDeviceID { get; set; }
        public short AccountStatus { get; set; }
        public short AccountVertical { get; set; }
    }
}
