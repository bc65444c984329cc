/*
 * Describes one device tied to an account container, with an active flag and nullable keys to its
 * sensor, generic or gateway container.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class AccountDevice
    {
        public long DeviceID { get; set; }
        public string HexDeviceID { get; set; }
        public DateTime CreationDate { get; set; }
        public short EnumDeviceType { get; set; }
        public long AccountContainer { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// A null key means the device has no container of that kind.
        /// </summary>
        public long? SPContPkey { get; set; }   // Sensor pkey
        public int? GPContPkey { get; set; }    // Generic device pkey
        public long? GWContPkey { get; set; }   //  Gateway pkey
    }
}
